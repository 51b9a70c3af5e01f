/*
 * Ties session lifetime to app focus. Once time is ready and an application session is active,
 * losing focus ends the player and application sessions unless a mission is running, and regaining
 * focus starts a new application session.
 */
using Zenject;
using UnityEngine;

namespace Torrotec.Framework
{
	public class MobileLifeTimeManager : StandardLifeTimeManager
	{
		private bool initialized;

		public MobileLifeTimeManager() : base()
		{

		}
		public void Update()
		{
			base.Update();

			if (initialized)
				return;

			if(!timeService.IsInitialized)
				return;

			if (applicationSessionService.ActiveSession == null)
				return;

			initialized = true;

		}
			
		void OnApplicationFocus(bool hasFocus)
		{
			if (!initialized)
				return;

			if (hasFocus)
			{
				if(applicationSessionService.CanStartSession())
					applicationSessionService.StartSession();
			}
			else {
				if (missionSessionService.ActiveSession == null)
				{
					// The player logs out before the application session ends; both are tagged
					// StandardOnMinimise.
					if(playerService.IsPlayerActive)
						playerService.Logout (SessionEndType.StandardOnMinimise);
					
					if(applicationSessionService.ActiveSession != null)
						applicationSessionService.EndSession (SessionEndType.StandardOnMinimise);
				}   
			}

		}


	}
}
