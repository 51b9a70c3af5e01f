/*
 * Picks the first real scene after startup. Start queues the menu background scene and starts the
 * loader, and when that operation completes, OnBackgroundsLoaded sets readyForRouting. Update then
 * also waits for an active application session and calls DoRouting exactly once. DoRouting sends a
 * logged-in or token-authenticated player to the main menu, or straight into a single mission
 * named by the widget data. Anyone else goes to login, and DoRouting then starts the loader with
 * the loading scene. Injection also writes default music and sound-effect preferences.
 */
using System;
using System.Linq;
using Torrotec.Framework.Models;
using UnityEngine;
using UnityEngine.SceneManagement;
using Zenject;

namespace Torrotec.Framework.Controllers
{
	public class ApplicationRouter : MonoBehaviour
	{
		public const string SoundEffectsKey = "SoundEffects";
		public const string MusicSettingKey = "Music";

		IWidgetDataHandler widgetDataHandler;
		IApplicationSessionService applicationSessionService;
		IAuthenticationService authenticationService;
		IPlayerService playerService;
		IMissionService missionService;
		SceneControl sceneControl;

		/// <summary>
		/// Set right after the first DoRouting, so Update never routes twice; readyForRouting is
		/// set only by the background load completing.
		/// </summary>
		bool routingDone;
		bool readyForRouting;

		[Inject]
		public void MonoConstructor(IAuthenticationService authenticationService, IApplicationSessionService applicationSessionService, IPlayerService playerService, IWidgetDataHandler widgetDataHandler, IMissionService missionService, IGamePreferenceService gamePreferenceService, SceneControl sceneControl)
		{
			this.authenticationService = authenticationService;
			this.playerService = playerService;
			this.applicationSessionService = applicationSessionService;
			this.widgetDataHandler = widgetDataHandler;
			this.missionService = missionService;
			this.sceneControl = sceneControl;
			SetDefaultSettings(gamePreferenceService);
		}

		public void Start()
		{
			this.sceneControl.Loader.EnqueueSceneForLoading(this.sceneControl.Scenes.MenuBackgroundScene);
			this.sceneControl.Loader.Start();
			// The handler unsubscribes itself, so it reacts to this first background load only.
			this.sceneControl.Loader.OnOperationComplete += OnBackgroundsLoaded;
		}

		public void Update()
		{
			// All three gates must pass in the same frame; until then Update returns and checks
			// again next frame.
			if(this.routingDone)
			{
				return;
			}
			if(this.applicationSessionService.ActiveSession == null)
			{
				return;
			}
			if(!this.readyForRouting)
			{
				return;
			}

			this.DoRouting();
			this.routingDone = true;
		}

		private void OnBackgroundsLoaded(object sender, EventArgs e)
		{
			this.sceneControl.Loader.OnOperationComplete -= this.OnBackgroundsLoaded;
			this.readyForRouting = true;
		}

		public void DoRouting()
		{
			// The || short-circuits, so a token login is only tried when no player is active yet;
			// when it succeeds it has already logged the player in.
			if(this.playerService.IsPlayerActive || this.AuthenticateWithToken())
			{
				Guid mId;
				if(this.widgetDataHandler.IsSingleMissionGame(out mId))
				{
					// An id from the widget data that matches no mission is logged as an
					// exception, and the player falls back to the main menu instead of entering a
					// mission.
					var mission = this.missionService.All().FirstOrDefault(m => m.Id == mId);
					if(mission == null)
					{
						Debug.LogException(new Exception("Cannot load mission: MissionID is invalid. Falling back to main menu"));
						this.sceneControl.Loader.EnqueueSceneForLoading(this.sceneControl.Scenes.MainMenuScene);
					}
					else
					{
						// A found mission replaces the menu background: its main scene is queued
						// for loading, the background for unloading, and the mission service is
						// told which mission to load.
						this.sceneControl.Loader.EnqueueSceneForLoading( mission.MainSceneName );
						this.sceneControl.Loader.EnqueueSceneForUnloading( this.sceneControl.Scenes.MenuBackgroundScene );
						this.missionService.LoadMission(mId);
					}

				}
				else
				{
					this.sceneControl.Loader.EnqueueSceneForLoading(this.sceneControl.Scenes.MainMenuScene);
				}
			}
			else
			{
				this.sceneControl.Loader.EnqueueSceneForLoading(this.sceneControl.Scenes.LoginScene);
			}
			this.sceneControl.Loader.UnloadUnusedAssetsOnComplete = true;
			this.sceneControl.Loader.Start(this.sceneControl.Scenes.LoadingScene, 2f);
		}

		/// <summary>
		/// Returns false when there is no widget data or the web-token check fails; only on success
		/// is the user logged in with the WebToken type.
		/// </summary>
		private bool AuthenticateWithToken()
		{
			if(!this.widgetDataHandler.HasWidgetData)
			{
				return false;
			}
			User user;
			var result = this.authenticationService.JsonWebTokenAuthentication(this.widgetDataHandler.WidgetData, out user);
			if(!result)
			{
				return false;
			}
			this.playerService.Login(user, AuthenticationType.WebToken);
			return true;
		}
		
		/// <summary>
		/// Only keys that do not exist yet are set to true, so a player's stored choice survives;
		/// UpdateGamePreferences is called even when nothing changed.
		/// </summary>
		private static void SetDefaultSettings(IGamePreferenceService gamePreferenceService)
		{
			var settings = gamePreferenceService.GetGamePreferences();
			if(!settings.BoolExists(MusicSettingKey))
			{
				settings.SetBool(MusicSettingKey, true);
			}
			if(!settings.BoolExists(SoundEffectsKey))
			{
				settings.SetBool(SoundEffectsKey, true);
			}
			gamePreferenceService.UpdateGamePreferences();
		}
	}
}
