/*
 * Connects the login scene's buttons to the login model, with every dependency field-injected by
 * Zenject. Update makes a single attempt at logging in from cached credentials, but only after an
 * application session exists and while no player is active. GotoMainMenu sends a user with a group
 * set to the main menu and start-game scene, and others to the profile scene. It unloads login in
 * both cases.
 */
using Torrotec.Framework.Models.Login;
using Torrotec.Framework.Views.Login;
using UnityEngine;
using Zenject;

namespace Torrotec.Framework.Controllers.Login
{
    public class LoginController : MonoBehaviour
    {
        [Inject]
        LoginModel model;

        [Inject]
        ErrorView errorView;

        [Inject]
        SuccesView succesView;

        [Inject]
        LoginButtonView loginButtonView;

        [Inject]
        SceneControl sceneControl;

        [Inject]
        IApplicationSessionService applicationSessionService;

        [Inject]
        IPlayerService playerService;

        /// <summary>
        /// Set only after the attempt runs, so frames spent waiting for a session or with an active
        /// player do not use it up.
        /// </summary>
        bool autoLoginTried;

        public void Login()
        {
            this.model.Login();
        }

        public void Update()
        {
            this.TryAutoLogin();
        }

        private void TryAutoLogin()
        {
            if(this.autoLoginTried)
            {
                return;
            }
            if(this.applicationSessionService.ActiveSession == null)
            {
                return;
            }
            if(playerService.IsPlayerActive)
            {
                return;
            }
            this.model.TryAuthenticateFromCachedCredentials();
            this.autoLoginTried = true;
        }

        public void TogglePasswordVisible()
        {
            this.model.PasswordVisible = !this.model.PasswordVisible;
        }

        public void GotoMainMenu()
        {
            // Nothing happens until the model holds a logged-in user.
            if(this.model.LoggedInUser == null)
            {
                return;
            }
            if(this.model.LoggedInUser.IsGroupSet)
            {
                this.sceneControl.Loader.EnqueueSceneForLoading(this.sceneControl.Scenes.MainMenuScene);
                this.sceneControl.Loader.EnqueueSceneForLoading(this.sceneControl.Scenes.StartGameScene);
            }
            else
            {
                this.sceneControl.Loader.EnqueueSceneForLoading(this.sceneControl.Scenes.ProfileScene);
            }
            this.sceneControl.Loader.EnqueueSceneForUnloading(this.sceneControl.Scenes.LoginScene);
            this.sceneControl.Loader.Start();
        }
    }
}
