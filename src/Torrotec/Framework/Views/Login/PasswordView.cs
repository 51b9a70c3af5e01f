/*
 * Binds the password field to LoginModel in the same way EmailView binds the email. Each edit sets
 * model.Password, and the field is read-only while a login runs, re-enabled on failure, hidden on
 * success and restored on reset. On start it is refilled from model.Password, so a password passed
 * straight into Login, such as a cached one, shows in the field.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using Zenject;

using Torrotec.Framework.Models.Login;
using Torrotec.Framework.Controllers.Login;

namespace Torrotec.Framework.Views.Login
{
    public class PasswordView : MonoBehaviour
    {
        [SerializeField]
        private TMP_InputField password;

        [Inject]
        public void MonoConstructor(LoginModel model)
        {
            password.onValueChanged.AddListener(s => {
                model.Password = s;
            });

            model.OnLoginReset += () => {
                Visible(true);
                Interactable(true);
            };

            model.OnLoginStart += () => {
                Interactable(false);
                // Assigning text fires onValueChanged, which sets model.Password to the same value
                // and raises OnPasswordChanged.
                password.text = model.Password;
            };

            model.OnLoginFail += (LoginError) => {
                Interactable(true);
            };

            model.OnLoginSuccess += () => {
                Visible(false);
            };

            Visible(true);
        }

        public void OnDestroy()
        {
            password.onValueChanged.RemoveAllListeners();
        }

        private void Visible(bool isVisible)
        {
            password.gameObject.SetActive(isVisible);
        }

        private void Interactable(bool interactable)
        {
            password.interactable = interactable;
        }
    }
}
