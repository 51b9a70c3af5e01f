/*
 * Uploads mission sessions that are new or changed since their last upload, using the token of the
 * user who owns the parent player session. It runs on the same suspend, resume and send cycle as
 * the other background sync services: a timer restarts it, StartService reloads the queue from the
 * database, and Update sends one session per frame once the previous request has finished. A
 * mission session is held back until its player session has been uploaded. A mission session whose
 * user cannot be found is deleted locally.
 */
using System.Collections.Generic;
using Torrotec.Framework.API.Endpoint;
using Torrotec.Framework.Utilities;
using JsonApi;
using UnityEngine;
using Zenject;

namespace Torrotec.Framework.API.Background
{
	public class MissionSessionSynchronisation : MonoBehaviour, IBackgroundService
    {
        public const float SuspensionOnSuccess = 1f;
        public const float SuspensionOnError = 1f;
        public const float SuspensionOnOutOfSessions = 15f;
        public const float SuspensionOnNoInternetConnection = 60;

        /// <summary>
        /// Set only while a request is in flight. The Catch and Done handlers clear it, and so does
        /// StartService.
        /// </summary>
        private bool isBusy = false;
        private SessionContext sessionContext;
        private Timer suspensionTimer;
        private BackgroundServiceState state;
        private Queue<MissionSession> sessionsToSync = new Queue<MissionSession>();
        private Framework.API.Endpoint.MissionSessions server;
        private IUserService userService;

        public BackgroundServiceState State
        {
            get
            {
                return state;
            }
        }

        public void StartService()
        {
            state = BackgroundServiceState.Starting;

            if (sessionsToSync.Count == 0)
            {
                // Same filter as for the other session types: rows never uploaded, or with
                // ModifiedAt later than SynchronisedAt.
                foreach (var session in sessionContext.MissionSessions.SelectWhere("WHERE SynchronisedAt == null || ModifiedAt > SynchronisedAt"))
                {
                    sessionsToSync.Enqueue(session);
                }
            }

            isBusy = false;
            state = BackgroundServiceState.Running;
        }

        public void StopService()
        {
            state = BackgroundServiceState.Stopping;
            sessionsToSync.Clear();
            state = BackgroundServiceState.Stopped;
        }

        public void RestartService()
        {
            StopService();
            StartService();
        }

        public void Update()
        {
            if (isBusy)
                return;

            if (state != BackgroundServiceState.Running)
                return;

            if (sessionsToSync.Count == 0)
            {
                SuspendService(SuspensionOnOutOfSessions);
                return;
            }

            var sessionToSync = sessionsToSync.Dequeue();
            // The parent player session must be uploaded first. Otherwise this session is dropped
            // from the current run without setting isBusy, so the next frame moves on, and the
            // session returns on the next reload.
            if (sessionToSync.PlayerSession == null || !sessionToSync.PlayerSession.SynchronisedAt.HasValue)
                return;

            User user = userService.GetById(sessionToSync.PlayerSession.PlayerId);
            // The upload needs this user's token. With no matching user, the mission session is
            // removed from the local database and is never sent.
            if (user == null)
            {
                sessionContext.MissionSessions.Remove(sessionToSync);
                sessionContext.SaveChanges();
                return;
            }

            isBusy = true;

            // The token is looked up for each session, because queued sessions can belong to
            // different players.
            server.PutOne(user.Token, sessionToSync).Then(doc =>
            {
                // From here on the row no longer matches the StartService filter, unless it is
                // modified again.
                sessionToSync.SynchronisedAt = sessionToSync.ModifiedAt;
                sessionContext.MissionSessions.Update(sessionToSync);
                sessionContext.SaveChanges();
                SuspendService(SuspensionOnSuccess);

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
                // The one-second suspension clears the queue, so a failed session is picked up
                // again from the database, not retried at once.
                SuspendService(SuspensionOnError);
                isBusy = false;

            }).Done(doc =>
            {
                isBusy = false; //Only if successful
            });
        }

        private void SuspendService(float timeInSeconds)
        {
            StopService();

            suspensionTimer.OnTimerDepleted += ResumeService;
            suspensionTimer.Start(timeInSeconds, false);
        }

        private void ResumeService()
        {
            suspensionTimer.OnTimerDepleted -= ResumeService;

            StartService();
        }

        [Inject]
        public void MonoConstructor(SessionContext sessionContext, TimerFactory timerFactory, Framework.API.Endpoint.MissionSessions server, IUserService userService)
        {
            this.sessionContext = sessionContext;
            this.suspensionTimer = timerFactory.Create();
            this.server = server;
            this.userService = userService;
        }

        public void Start()
        {
            // Delays the first run by two seconds. It relies on MonoConstructor having already
            // created the timer.
            SuspendService(2f);
        }

    }
}
