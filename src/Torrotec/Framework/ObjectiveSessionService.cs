/*
 * Runs one objective session at a time inside the active mission session, storing it in the
 * SessionContext and pushing it to the server. StartSession saves a new row and records its id in
 * the inherited activeSessionId, and ActiveSession looks that row up on every read. Score, the
 * base class's SetVariable and EndSession each stamp the row, save it and then call Sync. Sync
 * sends data only after the parent mission session has been synchronised.
 */
using System;
using Torrotec.Framework;
using Zenject;
using JsonApi;
using UnityEngine.Assertions;
using Torrotec.Framework.Database;
using Torrotec.Framework.Time;
using Torrotec.Framework.API.Endpoint;

namespace Torrotec.Framework
{
	public class ObjectiveSessionService : SessionServiceBase<ObjectiveSession>, IObjectiveSessionService
	{
		private ObjectiveSessions server;

		private SessionContext sessionContext;

		private IUserService userService;

		private IMissionSessionService missionSessionService;

		/// <summary>
		/// Numbers sessions from zero in the order they start. The counter is a plain field, so it
		/// restarts with each new service instance.
		/// </summary>
		private int serialCounter;

		public override ObjectiveSession ActiveSession
		{
			get {
				if (activeSessionId == null)
				{
					return null;
				}

				return sessionContext.ObjectiveSessions.Find(activeSessionId.Value);
			}
		}

		public int Score
		{
			get
			{
				// With no active session the score reads as 0, and a write is dropped without
				// error.
				if (ActiveSession == null)
				{
					return 0;
				}

				return ActiveSession.Score;
			}
			set {
				if (ActiveSession == null)
				{
					return;
				}

				ActiveSession.Score = value;

				UpdateActiveSession();
			}
		}

		[Zenject.Inject]
		public ObjectiveSessionService(SessionContext sessionContext, ITimeService timeService, IMissionSessionService missionSessionService, ObjectiveSessions server, IUserService userService) : base(timeService)
		{
			this.sessionContext = sessionContext;
			this.missionSessionService = missionSessionService;
			this.server = server;
			this.userService = userService;
		}

		protected override void UpdateActiveSession()
		{
			// ModifiedAt is stamped before saving, so both the stored copy and the copy sent to
			// the server carry the time of the change.
			ActiveSession.ModifiedAt = timeService.GetDateTime(TimeFormat.UTC);

			sessionContext.ObjectiveSessions.Update(ActiveSession);
			sessionContext.SaveChanges();

			Sync(ActiveSession);
		}

		/// <summary>
		/// Repeats the first two checks of StartSession, so when this returns true, StartSession
		/// can still fail only on a null objective.
		/// </summary>
		public bool CanStartSession()
		{
			//Session already started.
			if (activeSessionId != null)
			{
				return false;
			}

			//No mission session active.
			if (missionSessionService.ActiveSession == null)
			{
				return false;
			}

			return true;
		}

		public void StartSession(Objective objective)
		{
			//Session already started.
			if (activeSessionId != null)
			{
				throw new StartSessionException("An objective session is already running.");
			}

			//No mission session active.
			if (missionSessionService.ActiveSession == null)
			{
				throw new StartSessionException("No mission session is running.");
			}

			if (objective == null)
			{
				throw new StartSessionException("Objective not defined.");
			}

			//Create a new objective session object.
			ObjectiveSession objectiveSession = new ObjectiveSession();

			objectiveSession.Id = Guid.NewGuid();
			objectiveSession.MissionSessionID = missionSessionService.ActiveSession.Id;
			objectiveSession.ObjectiveId = objective.Id;

			objectiveSession.StartedAt = timeService.GetDateTime(TimeFormat.UTC);
			// Post-increment: the first session gets 0 and the second gets 1.
			objectiveSession.SerialNumber = serialCounter++;
			objectiveSession.ModifiedAt = objectiveSession.StartedAt;

			//Store the objective session to the database.
			sessionContext.ObjectiveSessions.Add(objectiveSession);
			sessionContext.SaveChanges();

			// The id is set only after SaveChanges returns, so a failed save leaves no session
			// active.
			activeSessionId = objectiveSession.Id;

			Sync(ActiveSession);
		}

		public void EndSession(SessionEndType sessionEndType = SessionEndType.Standard)
		{
			if (ActiveSession == null)
			{
				throw new EndSessionException("No objective session is running.");
			}

			ActiveSession.SetSessionEndType(sessionEndType);
			ActiveSession.EndedAt = timeService.GetDateTime(TimeFormat.UTC);
			ActiveSession.ModifiedAt = ActiveSession.EndedAt.Value;

			//Store the objective session to the database.
			sessionContext.ObjectiveSessions.Update(ActiveSession);
			sessionContext.SaveChanges();

			// Sync runs while the id is still set because it reads ActiveSession; clearing the id
			// first would make that read return null.
			Sync(ActiveSession);

			//Finish the session.
			activeSessionId = null;
		}

		private void Sync(ObjectiveSession sessionToSync)
		{
			// Objective sessions are sent only after their mission session has been synchronised.
			if (ActiveSession.MissionSession == null || ActiveSession.MissionSession.SynchronisedAt == null)
			{
				return;
			}

			// Captured before the request, so SynchronisedAt records when the sent data was read,
			// not when the reply arrived.
			DateTime startTime = timeService.GetDateTime(TimeFormat.UTC);

			// The request is authorised with the token of the player who owns the parent mission
			// session.
			server.PutOne(userService.GetById(ActiveSession.MissionSession.PlayerSession.PlayerId).Token, sessionToSync).Then((doc) =>
			{
				sessionToSync.SynchronisedAt = startTime;
				sessionContext.ObjectiveSessions.Update(sessionToSync);
				sessionContext.SaveChanges();
			})
			.Catch((e) =>
			{
				// No error is rethrown. Missing session data is ignored, request and format errors
				// are logged, any other error is dropped, and in every case SynchronisedAt stays
				// unset.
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
