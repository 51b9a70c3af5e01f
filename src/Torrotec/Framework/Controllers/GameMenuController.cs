/*
 * Drives the in-mission pause menu. Mission code listens on three static events, and each action
 * raises its own event, then clears all three, so listeners must subscribe again for the next
 * menu. Continue unloads the menu, and Restart aborts the mission and reloads its scene behind the
 * loading scene. End aborts the mission and returns to mission selection and the main menu. Escape
 * acts as Continue.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using Zenject;

namespace Torrotec.Framework.Controllers
{
    public class GameMenuController : MonoBehaviour
    {
	    IMissionService missionService;
	    IObjectiveService objectiveService;
	    SceneControl sceneControl;

		bool unloadScene;
		
	    /// <summary>
	    /// Static, so subscriptions are shared by every instance and stay until one of the actions
	    /// clears them.
	    /// </summary>
	    public static event EventHandler OnContinueMission;
	    public static event EventHandler OnRestartMission;
	    public static event EventHandler OnEndMission;
		
		[Inject]
	    public void MonoConstructor(IMissionService missionService, IObjectiveService objectiveService, SceneControl sceneControl)
		{
			this.missionService = missionService;
			this.objectiveService = objectiveService;
			this.sceneControl = sceneControl;
	    }

	    public void Update()
		{
		    this.HandleInput();
	    }

	    public void ContinueMission()
		{
            this.sceneControl.Loader.EnqueueSceneForUnloading(this.sceneControl.Scenes.GameMenuScene);
            this.sceneControl.Loader.Start();
			// The null check covers the case where nobody subscribed or the events were already
			// cleared.
			if(OnContinueMission != null)
		    {
			    OnContinueMission(this, new EventArgs());
		    }
			OnContinueMission = null;
			OnRestartMission = null;
			OnEndMission = null;
	    }

	    public void RestartMission()
		{
			if(OnRestartMission != null)
		    {
			    OnRestartMission(this, new EventArgs());
		    }
			OnContinueMission = null;
			OnRestartMission = null;
			OnEndMission = null;

			// The objective is ended before the mission, both as Aborted, and the mission is then
			// loaded again by the id of PreviousMission.
			this.objectiveService.EndObjective(MissionResult.Aborted);
			this.missionService.EndMission(MissionResult.Aborted);
	        this.missionService.LoadMission(this.missionService.PreviousMission.Id);

		    // Loaded at once and additively through SceneManager, outside the loader queue;
		    // UnloadMenu removes it again once the restart operation completes.
		    SceneManager.LoadScene(this.sceneControl.Scenes.MenuBackgroundScene, LoadSceneMode.Additive);

			this.sceneControl.Loader.EnqueueSceneForUnloading(this.sceneControl.Scenes.GameMenuScene);
			// GameFeedback is named by a literal, not through the scene configuration.
			this.sceneControl.Loader.EnqueueSceneForUnloading("GameFeedback");
			// The mission scene is queued both for unloading and for loading, so the same
			// operation brings it back anew.
			this.sceneControl.Loader.EnqueueSceneForUnloading(this.missionService.PreviousMission.MainSceneName);
            this.sceneControl.Loader.EnqueueSceneForLoading(this.missionService.PreviousMission.MainSceneName);
            this.sceneControl.Loader.Start(this.sceneControl.Scenes.LoadingScene, 1.5f);
            this.sceneControl.Loader.OnOperationComplete += UnloadMenu;
	    }

	    public void EndMission()
		{
			if(OnEndMission != null)
		    {
			    OnEndMission(this, new EventArgs());
		    }
			OnContinueMission = null;
			OnRestartMission = null;
			OnEndMission = null;

			this.objectiveService.EndObjective(MissionResult.Aborted);
			this.missionService.EndMission(MissionResult.Aborted);


		    SceneManager.LoadScene(this.sceneControl.Scenes.MenuBackgroundScene, LoadSceneMode.Additive);

            this.sceneControl.Loader.EnqueueSceneForLoading(this.sceneControl.Scenes.MissionSelectionScene);
            this.sceneControl.Loader.EnqueueSceneForLoading(this.sceneControl.Scenes.MainMenuScene);

            // The mission, feedback and game menu scenes are unloaded in the same operation that
            // loads the two menu scenes.
            this.sceneControl.Loader.EnqueueSceneForUnloading(this.missionService.PreviousMission.MainSceneName);
            this.sceneControl.Loader.EnqueueSceneForUnloading("GameFeedback");
            this.sceneControl.Loader.EnqueueSceneForUnloading(this.sceneControl.Scenes.GameMenuScene);
            this.sceneControl.Loader.Start(this.sceneControl.Scenes.LoadingScene, 1.5f);	    
		}

        private void UnloadMenu(object sender, EventArgs e)
        {
            this.sceneControl.Loader.EnqueueSceneForUnloading(this.sceneControl.Scenes.MenuBackgroundScene);
            this.sceneControl.Loader.Start();
        }

        private void HandleInput()
		{
		    if (Input.GetKeyUp(KeyCode.Escape))
		    {
				// Escape resumes the mission just as the continue button does.
				this.ContinueMission();
		    }
	    }
    }
}
