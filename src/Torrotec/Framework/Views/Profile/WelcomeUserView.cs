/*
 * Shows the welcome label for the active player. At injection it subscribes to the model's
 * player-name event and applies the current name at once, so the label is filled before any change
 * arrives.
 */
using System.Collections.Generic;
using Torrotec.Framework.Models.Profile;
using UnityEngine;
using Zenject;

namespace Torrotec.Framework.Views.Profile
{
    public class WelcomeUserView : MonoBehaviour
    {
        [SerializeField] LocalizedTextMeshPro label;

        [Zenject.Inject]
        public void MonoConstructor(ProfileModel model)
        {
            model.OnPlayerNameChanged += OnPlayerNameChanged;
            OnPlayerNameChanged(model.PlayerName);
        }

        private void OnPlayerNameChanged(string playerName)
        {
            // The name is passed to the localised text as its "user" parameter; PlayerName gives
            // an empty string when there is no active player.
            label.ApplyParameters(new Dictionary<string, object> { { "user", playerName } });
        }
    }
}
