/*
 * Runs one player session at a time inside the active application session, storing it in the
 * SessionContext and pushing it to the server. StartSession checks that no session is running,
 * that an application session exists and that the user exists, then saves a new row and records
 * its id in activeSessionId. SetCurrentGroupOnSession, the base class's SetVariable and EndSession
 * each stamp the row, save it and then call Sync. Sync sends data only when a group is set and the
 * application session is already synchronised.
 */
using System;
using System.Collections.Generic;
using Torrotec.Framework;
using Zenject;
using System.Security.Cryptography.X509Certificates;
using System.Net.Security;
using JsonApi;
using Torrotec.Framework.Time;
using Torrotec.Framework.API.Endpoint;

namespace Torrotec.Framework
{
	public class PlayerSessionService : SessionServiceBase<PlayerSession>, IPlayerSessionService
	{
		private PlayerSessions server;

		/// <summary>
		/// Numbers sessions from zero in start order, for this service instance only.
		/// </summary>
		private int serialCounter;

		private SessionContext sessionContext;

		private IUserService userService;

		private IApplicationSessionService applicationSessionService;

		public override PlayerSession ActiveSession
		{
			get {
				if (activeSessionId == null)
				{
					return null;
				}

				return sessionContext.PlayerSessions.Find(activeSessionId.Value);
			}
		}

		[Zenject.Inject]
		public PlayerSessionService(SessionContext sessionContext, IUserService userService, ITimeService timeService, IApplicationSessionService applicationSessionService, PlayerSessions server) : base(timeService)
		{
			this.sessionContext = sessionContext;
			this.userService = userService;
			this.applicationSessionService = applicationSessionService;
			this.server = server;
		}

		protected override void UpdateActiveSession()
		{
			// ModifiedAt is stamped before saving, so the stored and sent copies carry the time of
			// the change.
			ActiveSession.ModifiedAt = timeService.GetDateTime(TimeFormat.UTC);

			sessionContext.PlayerSessions.Update(ActiveSession);
			sessionContext.SaveChanges();

			Sync(ActiveSession);
		}

		public void SetCurrentGroupOnSession(Guid userGroup)
		{
			if (ActiveSession == null)
			{
				// With no running session, the group change is dropped without error.
				return;
			}

			ActiveSession.PlayerGroupId = userGroup;

			UpdateActiveSession();
		}

		/// <summary>
		/// Repeats the first two checks of StartSession but does not check that the user exists.
		/// </summary>
		public bool CanStartSession()
		{
			//Session already started.
			if (activeSessionId != null)
			{
				return false;
			}

			//No application session active.
			if (applicationSessionService.ActiveSession == null)
			{
				return false;
			}
			
			return true;
		}

		public void StartSession(User player, AuthenticationType authenticationType)
		{
			//Session already started.
			if (activeSessionId != null)
			{
				throw new StartSessionException("A player session is already running.");
			}

			//No application session active.
			if (applicationSessionService.ActiveSession == null)
			{
				throw new StartSessionException("No application session is running.");
			}

			//The player to log in does not exist.
			if (!userService.Exists(player.Id))
			{
				throw new UserNotFoundException("User does not exist.");
			}

			//Create a new session object.
			PlayerSession playerSession = new PlayerSession();

			playerSession.Id = Guid.NewGuid();
			playerSession.PlayerId = player.Id;
            // The session starts with the user's current group; Sync needs this to be non-empty
            // before it will send anything.
            playerSession.PlayerGroupId = player.CurrentGroupId;
			playerSession.ApplicationSessionID = applicationSessionService.ActiveSession.Id;
			playerSession.StartedAt = timeService.GetDateTime(TimeFormat.UTC);
			playerSession.ModifiedAt = playerSession.StartedAt;
			playerSession.SerialNumber = serialCounter++;
			playerSession.SetAuthenticationType(authenticationType);
			playerSession.MissionSessions = new List<MissionSession>();

			//Store the player session to the database.
			sessionContext.PlayerSessions.Add(playerSession);
			sessionContext.SaveChanges();

			// Set only after SaveChanges returns, so a failed save leaves no session active.
			activeSessionId = playerSession.Id;

			Sync(ActiveSession);
		}

		public void EndSession(SessionEndType sessionEndType = SessionEndType.Standard)
		{
			if (ActiveSession == null)
			{
				throw new EndSessionException("No player session is running.");
			}

			ActiveSession.SetSessionEndType(sessionEndType);
			ActiveSession.EndedAt = timeService.GetDateTime(TimeFormat.UTC);
			ActiveSession.ModifiedAt = ActiveSession.EndedAt.Value;

			//Store the player session to the database.
			sessionContext.PlayerSessions.Update(ActiveSession);
			sessionContext.SaveChanges();

			// Sync runs before the id is cleared because it reads ActiveSession.
			Sync(ActiveSession);

			//Finish the session.
			activeSessionId = null;
		}

		private void Sync(PlayerSession sessionToSync)
		{
            // A session without a group is never sent; it is sent on a later change once
            // SetCurrentGroupOnSession gives it a group.
            if (sessionToSync.PlayerGroupId == Guid.Empty)
            {
                return;
            }

			// Waits until the parent application session has reached the server.
			if (ActiveSession.ApplicationSession == null || ActiveSession.ApplicationSession.SynchronisedAt == null)
			{
				return;
			}

			// Taken before the request, so SynchronisedAt marks when the data was read.
			DateTime startTime = timeService.GetDateTime(TimeFormat.UTC);

			// Authorised with the token of the session's player, looked up in the user store.
			server.PutOne(userService.GetById(sessionToSync.PlayerId).Token, sessionToSync).Then((doc) =>
			{
				sessionToSync.SynchronisedAt = startTime;
				sessionContext.PlayerSessions.Update(sessionToSync);
				sessionContext.SaveChanges();
			})
			.Catch((e) =>
			{
				// No error is rethrown. Missing data is ignored, request and format errors are
				// logged, other errors are dropped, and SynchronisedAt stays unset.
				if (e is SendSessionDataUnavailableException)
				{
					//We dont have any application sessions in memory / database so no need to sync them to the server.

				}
				else if (e is RequestErrorException || e is ApiFormatException)
				{
					UnityEngine.Debug.LogException(e);
				}
			}).Done();
		}
	}
}
