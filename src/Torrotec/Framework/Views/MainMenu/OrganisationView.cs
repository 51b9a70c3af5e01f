/*
 * Shows the organisation of the active player's current group in a localised label, passing its
 * display name as the "organisation" parameter. It tracks player changes and CurrentGroup changes
 * the same way GroupView does. The organisation is reached only through CurrentGroup, so every
 * path checks the group for null first and clears the label when the group or organisation is
 * missing. Changes on the organisation object itself do not trigger a redraw.
 */
using UnityEngine;
using TMPro;
using Zenject;

namespace Torrotec.Framework.Views.MainMenu
{
    public class OrganisationView : MonoBehaviour
    {
        [SerializeField]
        private LocalizedTextMeshPro label;

        private IPlayerService playerService;

        [Inject]
        public void MonoConstructor(IPlayerService playerService)
        {
            this.playerService = playerService;
            playerService.ActivePlayerChanged += OnActivePlayerChanged;

            if(!playerService.IsPlayerActive)
                return;

            playerService.ActivePlayer.PropertyChanged += OnPlayerPropertyChanged;
            // The guard is needed because Organisation is read from CurrentGroup, and a player
            // without a group would otherwise cause a null dereference.
            if (playerService.ActivePlayer.CurrentGroup == null)
            {
                UpdateText();
            }
            else
            {
                UpdateText(playerService.ActivePlayer.CurrentGroup.Organisation);
            }
        }

        private void OnActivePlayerChanged(User previousPlayer, User newPlayer)
        {
            if(previousPlayer != null)
                previousPlayer.PropertyChanged -= OnPlayerPropertyChanged;

            if(newPlayer == null)
            {
                UpdateText();
                return;
            }

            newPlayer.PropertyChanged += OnPlayerPropertyChanged;
            if (newPlayer.CurrentGroup == null)
            {
                UpdateText();
            }
            else 
            {
                UpdateText(newPlayer.CurrentGroup.Organisation);
            }
        }

        private void OnDestroy()
        {
            playerService.ActivePlayerChanged -= OnActivePlayerChanged;

            if(!playerService.IsPlayerActive)
                return; 

            playerService.ActivePlayer.PropertyChanged -= OnPlayerPropertyChanged;
        }

        private void OnPlayerPropertyChanged(string propertyName, object value)
        {
            // Only a group change triggers a redraw. The organisation is then read again from the
            // new group, so moving to a group in another organisation updates the label.
            if(propertyName == "CurrentGroup") 
            {
                if (playerService.ActivePlayer.CurrentGroup == null)
                {
                    UpdateText();
                }
                else
                {
                    UpdateText(playerService.ActivePlayer.CurrentGroup.Organisation);
                }
            }
        }
        
        private void UpdateText(Organisation organisation = null)
        {
            if(organisation == null)
            {
                // A group whose Organisation is null also ends up here, through the call with a
                // null argument.
                label.text = string.Empty;
                return;
            }

            label.ApplyParameters(new System.Collections.Generic.Dictionary<string, object>{
                {"organisation", organisation.DisplayName}
            });
        }
    }
}
