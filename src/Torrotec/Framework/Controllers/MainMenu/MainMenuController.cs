/*
 * Drives the main menu. Each button click swaps the content scene beside the menu: it queues every
 * known content scene for unloading, queues the chosen one for loading, starts the loader and then
 * moves a highlight overlay onto the clicked button. Profile and mission selection keep the
 * profile info panel shown, while help and settings hide it. Logout ends the session through the
 * player service and overwrites the stored credentials. Dependencies arrive through Zenject method
 * injection, so the click handlers need MonoConstructor to have run first.
 */
using UnityEngine;
using Zenject;

namespace Torrotec.Framework.Controllers.MainMenu
{
    public class MainMenuController : MonoBehaviour
    {
        /// <summary>
        /// Shared by every click handler and set only in MonoConstructor.
        /// </summary>
        private SceneControl sceneControl;
        private IPlayerService playerService;
        private IGamePreferenceService gamePreferenceService;

        [SerializeField]
        private GameObject profileInfo;
        [SerializeField]
        private GameObject profile;
        [SerializeField]
        private GameObject missionSelection;
        [SerializeField]
        private GameObject settings;
        [SerializeField]
        private GameObject help;
        [SerializeField]
        private GameObject logout;
        /// <summary>
        /// A single highlight object that is moved onto whichever button was clicked last, so the
        /// selection is shown only by its position.
        /// </summary>
        [SerializeField]
        private GameObject selectedOverlay;

        [Inject]
        public void MonoConstructor(SceneControl sceneControl, IPlayerService playerService, IGamePreferenceService gamePreferenceService)
        {
            this.sceneControl = sceneControl;
            this.playerService = playerService;            
            this.gamePreferenceService = gamePreferenceService;

            // Hides the logout button at injection time when the player service reports that
            // logout is not allowed, and this class never shows it again.
            if(!playerService.CanLogout)
            {
                logout.SetActive(false);
            }
        }

        private void UnloadAll()
        {
            // Queues all six content scenes, the login scene included, so whatever was shown
            // before is cleared no matter which scene it was. Callers enqueue their target after
            // this call and only then start the loader.
            sceneControl.Loader.EnqueueSceneForUnloading(sceneControl.Scenes.StartGameScene);
            sceneControl.Loader.EnqueueSceneForUnloading(sceneControl.Scenes.ProfileScene);
            sceneControl.Loader.EnqueueSceneForUnloading(sceneControl.Scenes.MissionSelectionScene);
            sceneControl.Loader.EnqueueSceneForUnloading(sceneControl.Scenes.SettingsScene);
            sceneControl.Loader.EnqueueSceneForUnloading(sceneControl.Scenes.HelpScene);
            sceneControl.Loader.EnqueueSceneForUnloading(sceneControl.Scenes.LoginScene);
        }

        public void OnClickProfile()
        {
            EnableProfile();

            UnloadAll();
            sceneControl.Loader.EnqueueSceneForLoading(sceneControl.Scenes.ProfileScene);
            // The loader is started only after both queues are filled, so one run covers the
            // unloads and the load.
            sceneControl.Loader.Start();

            selectedOverlay.transform.position = profile.transform.position;
            selectedOverlay.SetActive(true);
        }

        public void OnClickSelectMission()
        {
            EnableProfile();

            UnloadAll();
            sceneControl.Loader.EnqueueSceneForLoading(sceneControl.Scenes.MissionSelectionScene);
            sceneControl.Loader.Start();

            selectedOverlay.transform.position = missionSelection.transform.position;
            selectedOverlay.SetActive(true);
        }

        public void OnClickHelp()
        {
            DisableProfile();

            UnloadAll();
            sceneControl.Loader.EnqueueSceneForLoading(sceneControl.Scenes.HelpScene);
            sceneControl.Loader.Start();

            selectedOverlay.transform.position = help.transform.position;
            selectedOverlay.SetActive(true);
        }

        public void OnClickSettings()
        {
            DisableProfile();

            UnloadAll();
            sceneControl.Loader.EnqueueSceneForLoading(sceneControl.Scenes.SettingsScene);
            sceneControl.Loader.Start();

            selectedOverlay.transform.position = settings.transform.position;
            selectedOverlay.SetActive(true);
        }

        public void OnClickLogout()
        {
            // Logout leaves the scene queues untouched and changes only the session and the stored
            // credentials.
            playerService.Logout(SessionEndType.Standard);
            RemoveCachedCredentials();

            selectedOverlay.transform.position = logout.transform.position;
            selectedOverlay.SetActive(true);
        }

        private void DisableProfile()
        {
            profileInfo.SetActive(false);
        }

        private void EnableProfile()
        {
            profileInfo.SetActive(true);
        }
        
        private void RemoveCachedCredentials()
        {
            var gamePreferences = gamePreferenceService.GetGamePreferences();

            // Writes null under the same key that LoginModel uses for cached credentials, and
            // UpdateGamePreferences follows so the change is stored.
            gamePreferences.SetString("cachedCredentials", null);
            gamePreferenceService.UpdateGamePreferences();
        }
    }
}
