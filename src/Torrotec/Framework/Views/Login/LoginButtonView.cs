/*
 * Swaps the login button for a loading indicator while a login runs. Start shows the indicator,
 * failure and reset bring the button back, and success hides both. Clicks are passed to
 * LoginController.
 */
using UnityEngine;
using Zenject;

using Torrotec.Framework.Models.Login;
using Torrotec.Framework.Controllers.Login;

namespace Torrotec.Framework.Views.Login
{
    public class LoginButtonView : MonoBehaviour
    {
        [SerializeField]
        private GameObject loading;
        [SerializeField]
        private GameObject button;

        private LoginController controller;

        [Inject]
        public void MonoConstructor(LoginController controller, LoginModel model)
        {
            this.controller = controller;

            model.OnLoginReset += () => {
                Loading(false);
            };

            model.OnLoginStart += () => {
                Loading(true);
            };

            model.OnLoginFail += (LoginError) => {
                Loading(false);
            };

            model.OnLoginSuccess += () => {
                Hide();
            };

            Loading(false);
        }

        /// <summary>
        /// Exactly one of the two objects is active here; Hide is the only state in which neither
        /// is.
        /// </summary>
        private void Loading(bool isLoading)
        {
            loading.SetActive(isLoading);
            button.SetActive(!isLoading);
        }

        private void Hide()
        {
            loading.SetActive(false);
            button.SetActive(false);
        }

        /// <summary>
        /// Only delegates to the controller; the model events subscribed above drive the visual
        /// change.
        /// </summary>
        public void OnClickLogin()
        {
            controller.Login();
        }
    }
}
