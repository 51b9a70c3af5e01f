/*
 * Creates, updates and ends the mission session that runs inside the active player session, saves
 * each change, and uploads it with the owning player's token. Uploads are only attempted once the
 * parent player session has been uploaded. Skipped or failed uploads keep SynchronisedAt unchanged
 * and are left to MissionSessionSynchronisation. ActiveSession is read from the session context by
 * the stored id on every access, so the order of Sync and clearing the id matters in EndSession.
 */
using Torrotec.Framework.API.Endpoint;
using Torrotec.Framework.Utilities;
using JsonApi;
using System;
using System.Collections.Generic;
using Zenject;
using UnityEngine;
using Torrotec.Framework.Time;

namespace Torrotec.Framework
{
    public class MissionSessionService : SessionServiceBase<MissionSession>, IMissionSessionService
    {
        private SessionContext sessionContext;
        private IPlayerSessionService playerSessionService;
        private IUserService userService;
        private MissionSessions server;
        /// <summary>
        /// Starts at the default of 0 and is not read from the database. Each service instance
        /// numbers its missions 0, 1, 2 and so on.
        /// </summary>
        private int serialCounter;

        [Inject]
        public MissionSessionService(SessionContext sessionContext, ITimeService timeService,
            IPlayerSessionService playerSessionService, MissionSessions server, IUserService userService)
            : base(timeService)
        {
            this.sessionContext = sessionContext;
            this.playerSessionService = playerSessionService;
            this.userService = userService;
            this.server = server;
        }

        public override MissionSession ActiveSession
        {
            get 
            {
                // Null when no mission is active. Otherwise the row is looked up by id on each
                // access.
                return activeSessionId == null ? null : sessionContext.MissionSessions.Find(activeSessionId.Value);
            }
        }

        protected override void UpdateActiveSession()
        {
            ActiveSession.ModifiedAt = timeService.GetDateTime(TimeFormat.UTC);
            sessionContext.MissionSessions.Update(ActiveSession);
            sessionContext.SaveChanges();
            Sync(ActiveSession);
        }

        /* ISessionService */

        public bool CanStartSession()
        {
            if (activeSessionId != null)
                return false;

            // A mission session can only start while a player session is active, because
            // StartSession links to it.
            if (playerSessionService.ActiveSession == null)
                return false;

            return true;
        }

        public void StartSession(Mission mission)
        {
            // The checks run in this order, so an already running mission is reported before a
            // missing player session or mission.
            if (activeSessionId != null)
                throw new StartSessionException("A mission session is already running.");

            if (playerSessionService.ActiveSession == null)
                throw new StartSessionException("No player session is running.");

            if (mission == null)
                throw new StartSessionException("Mission not defined.");

            MissionSession missionSession = new MissionSession();
            missionSession.Id = Guid.NewGuid();
            // Links the new row to the active player session through its foreign key.
            missionSession.PlayerSessionID = playerSessionService.ActiveSession.Id;
            missionSession.MissionId = mission.Id;

            missionSession.StartedAt = timeService.GetDateTime(TimeFormat.UTC);
            missionSession.ModifiedAt = missionSession.StartedAt;
            // Post-increment: this session gets the current value, and the counter moves on by
            // one.
            missionSession.SerialNumber = serialCounter++;
            missionSession.ObjectiveSessions = new List<ObjectiveSession>();
            sessionContext.MissionSessions.Add(missionSession);
            sessionContext.SaveChanges();
            // ActiveSession stays null until this id is set, so Sync has to come after it.
            activeSessionId = missionSession.Id;
            Sync(ActiveSession);
        }

        public void EndSession(SessionEndType sessionEndType = SessionEndType.Standard)
        {
            if (ActiveSession == null)
                throw new EndSessionException("No mission session is running.");

            ActiveSession.SetSessionEndType(sessionEndType);
            ActiveSession.EndedAt = timeService.GetDateTime(TimeFormat.UTC);
            ActiveSession.ModifiedAt = ActiveSession.EndedAt.Value;
            sessionContext.MissionSessions.Update(ActiveSession);
            sessionContext.SaveChanges();
            // Sync reads ActiveSession, so it must run before the id is cleared.
            Sync(ActiveSession);
            activeSessionId = null;
        }

        private void Sync(MissionSession sessionToSync)
        {
            // Checks the active session's parent rather than sessionToSync. Every call in this
            // class passes ActiveSession, so the two are the same row.
            if (ActiveSession.PlayerSession == null || !ActiveSession.PlayerSession.SynchronisedAt.HasValue)
                return;

            // The request start time becomes SynchronisedAt on success. This is at or after the
            // ModifiedAt stamped just before, so the row leaves the pending filter.
            DateTime startTime = timeService.GetDateTime(TimeFormat.UTC);

            // The owning user is found through the player session's PlayerId, and that user's
            // token authorises the upload.
            server.PutOne(userService.GetById(ActiveSession.PlayerSession.PlayerId).Token, sessionToSync).Then(doc =>
            {
                sessionToSync.SynchronisedAt = startTime;
                sessionContext.MissionSessions.Update(sessionToSync);
                sessionContext.SaveChanges();
            }).Catch(e =>
            {
                if (e is SendSessionDataUnavailableException)
                {
                    //Not to worry because not all mission sessions have a PlayerSession which is synchronized
                }
                else if (e is RequestErrorException || e is ApiFormatException)
                {
                    Debug.LogException(e);
                }
            }).Done();
        }
    }
}
