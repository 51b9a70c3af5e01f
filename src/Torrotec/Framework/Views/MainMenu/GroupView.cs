/*
 * Shows the active player's current group in a localised label, passing the group's display name
 * as the "group" parameter. The label is cleared when there is no player or no group. It follows
 * player changes and CurrentGroup property changes the same way DisplayNameView follows display
 * names, moving its PropertyChanged subscription to each new active player.
 */
using UnityEngine;
using TMPro;
using Zenject;

namespace Torrotec.Framework.Views.MainMenu
{
    public class GroupView : MonoBehaviour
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
            // CurrentGroup may be null here, and UpdateText then clears the label.
            UpdateText(playerService.ActivePlayer.CurrentGroup);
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
            UpdateText(newPlayer.CurrentGroup);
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
            if(propertyName == "CurrentGroup")
                UpdateText(playerService.ActivePlayer.CurrentGroup);
        }
        
        private void UpdateText(Group group = null)
        {
            if(group == null)
            {
                // Clearing sets text directly, while a real group is passed as the group parameter
                // through ApplyParameters instead of being written as text.
                label.text = string.Empty;
                return;
            }

            label.ApplyParameters(new System.Collections.Generic.Dictionary<string, object>{
                {"group", group.DisplayName}
            });
        }
    }
}
