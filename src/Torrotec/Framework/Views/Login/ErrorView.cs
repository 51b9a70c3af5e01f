/*
 * Shows a localised login error. On OnLoginFail it maps the LoginError to a localisation key on
 * the text component and enables it; reset, start and success disable it again. The handlers are
 * method groups, so OnDestroy removes exactly the delegates that MonoConstructor added.
 */
using UnityEngine;
using Zenject;

using Torrotec.Framework.Models.Login;

namespace Torrotec.Framework.Views.Login
{
    public class ErrorView : MonoBehaviour
    {
        [SerializeField]
        private LocalizedTextMeshPro textField;
        private LoginModel model;

        [Inject]
        public void MonoConstructor(LoginModel model)
        {
            this.model = model;
            // Hidden before any subscription, so the view stays empty until the first failure.
            Hide();

            model.OnLoginReset += Hide;
            model.OnLoginStart += Hide;
            model.OnLoginSuccess += Hide;
            model.OnLoginFail += Show;
        }

        public void OnDestroy()
        {
            model.OnLoginReset -= Hide;
            model.OnLoginStart -= Hide;
            model.OnLoginSuccess -= Hide;
            model.OnLoginFail -= Show;
        }

        private void Show(LoginError error)
        {
            textField.enabled = true;
            // Runs on every failure, so a second failure replaces the first message.
            textField.Key = GetErrorKey(error);
        }

        private void Hide()
        {
            textField.enabled = false;
        }

        /// <summary>
        /// Every LoginError that LoginModel reports has its own key. Any other value logs an
        /// exception naming it and falls back to the generic key, so the user still sees a message.
        /// </summary>
        private string GetErrorKey(LoginError error)
        {
            switch(error)
            {
                case LoginError.ResponseParseError:
                    return "Error.Server.ResponseParseError"; // Could not parse the response from server.
                case LoginError.ServerTimeout: // Server didn't respond on time. 
                    return "Error.Server.TimeOut";
                case LoginError.UnknownServerError: // An unknown server error occured, could not login.
                    return "Error.Server.Unknown";
                case LoginError.InvalidCredentials: // Wrong email or password.
                    return "Error.InvalidCredentials";
                case LoginError.InvalidUserRights: // User has no access to any worlds/groups/organisations.
                    return "Error.InvalidUserRights";
                case LoginError.NoInternetConnection: // Could not login because there is no internet connection.
                    return "Error.Client.NoInternetConnection";
                case LoginError.UnknownError:
                    return "Error.Unknown";
                default:
                    Debug.LogException(new System.Exception("No translation found for error: " + error));
                    return "Error.Unknown";
            }
        }
    }
}
