/*
 * Creates, updates and ends the application session, stores each change through SessionContext,
 * and pushes it to the server at once. The service keeps only the active session's id and looks
 * the session up again on each ActiveSession access. Each state change stamps ModifiedAt, saves,
 * and then calls Sync. Sync records a successful upload in SynchronisedAt, and a failed one leaves
 * the row pending, so ApplicationSessionSynchronisation uploads it later. Serial numbers continue
 * from the highest SerialNumber stored in the database.
 */
using Torrotec.Framework.API.Endpoint;
using Torrotec.Framework.Utilities;
using JsonApi;
using System;
using System.Collections.Generic;
using System.Linq;
using Zenject;
using UnityEngine;
using Torrotec.Framework.Time;

namespace Torrotec.Framework
{
    public class ApplicationSessionService : SessionServiceBase<ApplicationSession>, IApplicationSessionService
    {
        private ApplicationSessions server;
        private SessionContext sessionContext;
        /// <summary>
        /// Minus one marks that the counter has not yet been loaded from the database.
        /// </summary>
        private int serialCounter = -1;

        [Inject]
        public ApplicationSessionService(SessionContext sessionContext, ITimeService timeService, ApplicationSessions server)
            : base(timeService)
        {
            this.sessionContext = sessionContext;
            this.server = server;
        }


        /* ISessionService */

        public override ApplicationSession ActiveSession
        {
            get 
            {
                // Returns null when no session is active. Otherwise it reads the row from the
                // session context by id on every access.
                return activeSessionId == null ? null : sessionContext.ApplicationSessions.Find(activeSessionId.Value);
            }
        }

        protected override void UpdateActiveSession()
        {
            ActiveSession.ModifiedAt = timeService.GetDateTime(TimeFormat.UTC);
            sessionContext.ApplicationSessions.Update(ActiveSession);
            sessionContext.SaveChanges();
            // Sync runs after SaveChanges, so the stored row already carries the new ModifiedAt.
            Sync(ActiveSession);
        }


        /* IApplicationSessionService */

        public bool CanStartSession()
        {
            if (activeSessionId != null)
                return false;

            return true;
        }

        public void StartSession()
        {
            if (activeSessionId != null)
                throw new StartSessionException("A application session is already running.");

            ApplicationSession appSession = new ApplicationSession();
            appSession.Id = Guid.NewGuid();
            appSession.StartedAt = timeService.GetDateTime(TimeFormat.UTC);
            appSession.ModifiedAt = appSession.StartedAt;
            appSession.SerialNumber = GetNewSerialNumber();
            appSession.PlayerSessions = new List<PlayerSession>();
            sessionContext.ApplicationSessions.Add(appSession);
            sessionContext.SaveChanges();
            // The id is set before Sync, because ActiveSession stays null until it is.
            activeSessionId = appSession.Id;
            Sync(ActiveSession);
        }

        public void EndSession(SessionEndType sessionEndType = SessionEndType.Standard)
        {
            if (ActiveSession == null)
                throw new EndSessionException("No application session is running.");

            ActiveSession.SetSessionEndType(sessionEndType);
            ActiveSession.EndedAt = timeService.GetDateTime(TimeFormat.UTC);
            ActiveSession.ModifiedAt = ActiveSession.EndedAt.Value;
            sessionContext.ApplicationSessions.Update(ActiveSession);
            sessionContext.SaveChanges();
            // Sync must come before the id is cleared, because ActiveSession returns null
            // afterwards.
            Sync(ActiveSession);
            activeSessionId = null;
        }


        private void Sync(ApplicationSession sessionToSync)
        {
            // The time is captured before the request starts. Since ModifiedAt was stamped just
            // before, a successful upload leaves SynchronisedAt at or after ModifiedAt, and the
            // row drops out of the background service's pending filter.
            DateTime startTime = timeService.GetDateTime(TimeFormat.UTC);

            server.PutOne(sessionToSync).Then(doc =>
            {
                sessionToSync.SynchronisedAt = startTime;
                sessionContext.ApplicationSessions.Update(sessionToSync);
                sessionContext.SaveChanges();
            }).Catch(e =>
            {
                // Failures are not retried here. SynchronisedAt stays unchanged, so the background
                // service still sees the row as pending.
                if (e is SendSessionDataUnavailableException)
                {
                    //Due to the fact that this is an Application Session we do not want to suspend the
                    //background tasks. But the session is here just for documentation
                }
                else if (e is RequestErrorException)
                {
                    Debug.LogException(e);
                }
            }).Done();
        }

        /// <summary>
        /// Example: if the highest stored SerialNumber is 41, the first call returns 42 and the
        /// next returns 43. With an empty table the counter stays at minus one until the increment,
        /// so the first serial is 0.
        /// </summary>
        private int GetNewSerialNumber()
        {
            if (serialCounter == -1)
                InitializeSerialNumber();

            return serialCounter += 1;
        }

        private void InitializeSerialNumber()
        {
            // Reads only the single row with the highest SerialNumber, without tracking it in the
            // context.
            ApplicationSession lastApplicationSession = sessionContext.ApplicationSessions.SelectWhereNonTracked("ORDER BY SerialNumber DESC LIMIT 0, 1").FirstOrDefault(); //Linq
            if (lastApplicationSession != null)
                serialCounter = lastApplicationSession.SerialNumber;
        }
    }
}
