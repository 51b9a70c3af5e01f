/*
 * Binds the email input field to LoginModel. Each edit is pushed into model.Email, and the model's
 * events lock the field while a login runs, unlock it on failure, hide it on success and restore
 * it on reset. On start the field is refilled from model.Email, so an email passed straight into
 * Login appears in the field.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using Zenject;

using Torrotec.Framework.Models.Login;
using Torrotec.Framework.Controllers.Login;

namespace Torrotec.Framework.Views.Login
{
    public class EmailView : MonoBehaviour
    {
        [SerializeField]
        private TMP_InputField email;

        [Inject]
        public void MonoConstructor(LoginModel model)
        {
            email.onValueChanged.AddListener(s => {
                model.Email = s;
            });

            model.OnLoginReset += () => {
                Visible(true);
                Interactable(true);
            };

            model.OnLoginStart += () => {
                Interactable(false);
                // Setting text raises onValueChanged, which writes the same value back into
                // model.Email.
                email.text = model.Email;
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
            // Removes the input listener added in MonoConstructor.
            email.onValueChanged.RemoveAllListeners();
        }

        private void Visible(bool isVisible)
        {
            email.gameObject.SetActive(isVisible);
        }

        private void Interactable(bool interactable)
        {
            email.interactable = interactable;
        }
    }
}
