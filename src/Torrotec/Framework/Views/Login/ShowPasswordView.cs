/*
 * Toggles password masking. Clicking the eye asks LoginController to flip visibility, and the view
 * reacts only to the model's OnPasswordVisibleChanged event. It then switches the field between
 * plain and masked content and swaps the eye sprite, so nothing changes on screen until that event
 * fires.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using Zenject;

using Torrotec.Framework.Models.Login;
using Torrotec.Framework.Controllers.Login;

namespace Torrotec.Framework.Views.Login
{
    public class ShowPasswordView : MonoBehaviour
    {
        [SerializeField]
        private TMP_InputField inputField;
        [SerializeField]
        private Image image;
        [SerializeField]
        private Sprite visibleSprite;
        [SerializeField]
        private Sprite invisibleSprite;

        private LoginController controller;

        [Inject]
        public void MonoConstructor(LoginController controller, LoginModel model)
        {
            this.controller = controller;
            model.OnPasswordVisibleChanged += OnPasswordVisibleChangedHandler;
        }

        public void OnClickEye()
        {
            controller.TogglePasswordVisible();
        }

        private void OnPasswordVisibleChangedHandler(bool isVisible)
        {
            if(isVisible)
            {
                inputField.contentType = TMP_InputField.ContentType.Standard;
                image.sprite = visibleSprite;
            }
            else
            {
                inputField.contentType = TMP_InputField.ContentType.Password;
                image.sprite = invisibleSprite;
            }

            // Forces the label to redraw so the text already in the field appears with the new
            // content type.
            inputField.ForceLabelUpdate();
        }
    }
}
