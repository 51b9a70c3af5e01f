/*
 * Shows the active player's display name and keeps it current. On ActivePlayerChanged it moves its
 * PropertyChanged subscription from the old player to the new one, and it redraws when a
 * DisplayName property change arrives. Without an active player the text is blank. OnDestroy
 * detaches from the service and from whichever player is active at that moment.
 */
using UnityEngine;
using TMPro;
using Zenject;

namespace Torrotec.Framework.Views.MainMenu
{
    public class DisplayNameView : MonoBehaviour
    {
        [SerializeField]
        private TextMeshProUGUI username;

        private IPlayerService playerService;

        [Inject]
        public void MonoConstructor(IPlayerService playerService)
        {
            this.playerService = playerService;
            playerService.ActivePlayerChanged += OnActivePlayerChanged;

            // If no player is active at injection, the text keeps its scene value until a player
            // becomes active.
            if(!playerService.IsPlayerActive)
                return;

            playerService.ActivePlayer.PropertyChanged += OnPlayerPropertyChanged;
            UpdateText(playerService.ActivePlayer);
        }

        private void OnActivePlayerChanged(User previousPlayer, User newPlayer)
        {
            // Detached first so that later changes on the replaced player no longer redraw this
            // view.
            if(previousPlayer != null)
                previousPlayer.PropertyChanged -= OnPlayerPropertyChanged;

            if(newPlayer == null)
            {
                UpdateText();
                return;
            }

            newPlayer.PropertyChanged += OnPlayerPropertyChanged;
            UpdateText(newPlayer);
        }

        public void OnDestroy()
        {
            playerService.ActivePlayerChanged -= OnActivePlayerChanged;

            if(!playerService.IsPlayerActive)
                return; 

            playerService.ActivePlayer.PropertyChanged -= OnPlayerPropertyChanged;
        }

        private void OnPlayerPropertyChanged(string propertyName, object value)
        {
            // Other property names are ignored, and the name is read again from the active player
            // instead of from value.
            if(propertyName == "DisplayName")
                UpdateText(playerService.ActivePlayer);
        }
        
        private void UpdateText(User user = null)
        {
            if(user == null)
            {
                username.text = string.Empty;
                return;
            }

            username.text = user.DisplayName;
        }
    }
}
