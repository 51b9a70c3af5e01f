/*
 * Shows the login success message and then moves to the main menu when its button is clicked or
 * when a timer started on success runs out, whichever comes first. Reset and start hide it and
 * detach the timer handler. Update resets the whole login model if the player is gone while the
 * success button is still showing.
 */
using UnityEngine;
using Zenject;

using Torrotec.Framework.Controllers.Login;
using Torrotec.Framework.Models.Login;
using Torrotec.Framework.Utilities;

namespace Torrotec.Framework.Views.Login
{
    public class SuccesView : MonoBehaviour
    {
        [SerializeField]
        private LocalizedTextMeshPro textField;
        [SerializeField]
        private GameObject button;

        private LoginController controller;
        private LoginModel model;

        /// <summary>
        /// Once set to true it stays true for the component's life, so controller.GotoMainMenu runs
        /// at most once even if both the click and the timer fire.
        /// </summary>
        private bool transitionToMenuInitiated;

        private Timer succesTimer;

        [Inject]
        public void MonoConstructor(LoginController controller, LoginModel model, TimerFactory timerFactory)
        {
            this.controller = controller;
            this.model = model;

            succesTimer = timerFactory.Create();

            Hide();
            model.OnLoginReset += Hide;
            model.OnLoginStart += Hide;
            model.OnLoginSuccess += Show;
        }       

        public void OnDestroy()
        {
            succesTimer.OnTimerDepleted -= GotoMainMenu;
            model.OnLoginReset -= Hide;
            model.OnLoginStart -= Hide;
            model.OnLoginSuccess -= Show;
        }

        public void OnClick()
        {
            GotoMainMenu();
        }

        private void Show()
        {
            textField.Key = "Login.Success";
            textField.enabled = true;
            button.SetActive(true);
            // Every success comes after an OnLoginStart whose Hide removed this handler, so the
            // handler is attached once per login; the timer is then started with 1.5 and false.
            succesTimer.OnTimerDepleted += GotoMainMenu;
            succesTimer.Start(1.5f, false);
        }

        public void Update()
        {
            // After a logout while the message is still showing, for example, LoggedInUser is
            // null, and Reset raises OnLoginReset, which hides this view and brings the input
            // views back. The check repeats every frame until Hide deactivates the button.
            if (model.LoggedInUser == null && button.activeInHierarchy)
            {
                model.Reset();
            }
        }

        private void Hide()
        {
            // Detaching here stops a timer started by an earlier success from navigating after a
            // reset.
            succesTimer.OnTimerDepleted -= GotoMainMenu;

            textField.enabled = false;
            button.SetActive(false);
        }

        private void GotoMainMenu()
        {
            if(transitionToMenuInitiated) return;

            controller.GotoMainMenu();
            transitionToMenuInitiated = true;
        }
    }
}
