/*
 * Lets play begin from a scene other than the initializer. Each frame, if the initializer scene is
 * not loaded, it loads that scene in single mode. When missionName is set in the inspector, it
 * also looks the mission up by name, queues its main scene and the unloading of the menu
 * background, registers the mission, and starts the loader with the loading scene and 2.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Zenject;

namespace Torrotec.Framework.Controllers
{
    public class RouteInitialisationController : MonoBehaviour
    {
        [SerializeField] string missionName;
        SceneControl sceneControl;
        IMissionService missionService;
        Scene initializingScene;

        [Inject]
        public void MonoConstructor(
            SceneControl sceneControl,
            IMissionService missionService)
        {
            this.sceneControl = sceneControl;
            this.missionService = missionService;
        }

        public void Update()
        {
			if (!SceneManager.GetSceneByName(sceneControl.Scenes.InitializerScene).isLoaded )
			{
				// Single-mode LoadScene replaces the scenes that are currently open.
				SceneManager.LoadScene(sceneControl.Scenes.InitializerScene);
                
                if (!string.IsNullOrEmpty(missionName))
				{
                    Mission mission = missionService.GetMission(missionName);
                    sceneControl.Loader.EnqueueSceneForLoading(mission.MainSceneName);
                    sceneControl.Loader.EnqueueSceneForUnloading(sceneControl.Scenes.MenuBackgroundScene);
                    missionService.LoadMission(mission.Name);
                    sceneControl.Loader.Start(sceneControl.Scenes.LoadingScene, 2f);
				}				
			}
        }
    }
}
