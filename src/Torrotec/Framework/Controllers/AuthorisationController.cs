/*
 * Sends the app back to login whenever no player is active. Each frame, once the loader is idle
 * and the player service reports no active player, every menu scene and the menu background are
 * queued for unloading. When that operation completes, OnOperationComplete queues the background
 * and the login scene and starts the loader again. Dependencies arrive through the injected
 * MonoConstructor, not the constructor.
 */
using System;
using UnityEngine;
using Zenject;

namespace Torrotec.Framework.Controllers
{
    public class AuthorisationController : MonoBehaviour
    {
        private IPlayerService playerService;
        private SceneControl sceneControl;
        
        public AuthorisationController()
        {
        }


        public void Update()
        {
            // Checking for Idle keeps the unload batch from being queued while a load or unload
            // operation is still running.
            if (!this.playerService.IsPlayerActive && sceneControl.Loader.State == SceneLoaderState.Idle)
            {
                this.sceneControl.Loader.EnqueueSceneForUnloading(this.sceneControl.Scenes.MainMenuScene);
                this.sceneControl.Loader.EnqueueSceneForUnloading(this.sceneControl.Scenes.MissionSelectionScene);
                this.sceneControl.Loader.EnqueueSceneForUnloading(this.sceneControl.Scenes.SettingsScene);
                this.sceneControl.Loader.EnqueueSceneForUnloading(this.sceneControl.Scenes.HelpScene);
                this.sceneControl.Loader.EnqueueSceneForUnloading(this.sceneControl.Scenes.ProfileScene);
                this.sceneControl.Loader.EnqueueSceneForUnloading(this.sceneControl.Scenes.StartGameScene);
                this.sceneControl.Loader.EnqueueSceneForUnloading(this.sceneControl.Scenes.MenuBackgroundScene);
                this.sceneControl.Loader.Start();
                this.sceneControl.Loader.OnOperationComplete += OnOperationComplete;
            }
        }

        void OnOperationComplete(object sender, EventArgs e)
        {
            // Runs after the unload batch has finished, so the background removed by that batch is
            // loaded again together with login.
            this.sceneControl.Loader.EnqueueSceneForLoading(this.sceneControl.Scenes.MenuBackgroundScene);
            this.sceneControl.Loader.EnqueueSceneForLoading(this.sceneControl.Scenes.LoginScene);

            this.sceneControl.Loader.Start();
        }

        [Inject]
        public void MonoConstructor(IPlayerService playerService, SceneControl sceneControl)
        {
            this.playerService = playerService;
            this.sceneControl = sceneControl;
        }
    }
}
