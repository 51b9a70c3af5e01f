/*
 * Uploads locally stored application sessions that were never uploaded or were changed since their
 * last upload, one request at a time, driven by Unity's per-frame Update. Start does not sync at
 * once but suspends for two seconds. When the timer depletes, ResumeService calls StartService,
 * which refills the queue from the database and sets the state to Running. Update sends the head
 * of the queue only while Running and not busy, and every outcome ends in another suspension.
 * StopService empties the queue on each suspension, so every restart queries the database again.
 */
using System.Collections.Generic;
using System.Linq;
using Torrotec.Framework.API.Endpoint;
using Torrotec.Framework.Utilities;
using JsonApi;
using UnityEngine;
using Zenject;

namespace Torrotec.Framework.API.Background
{
	public class ApplicationSessionSynchronisation : MonoBehaviour, IBackgroundService
    {
        public const float SuspensionOnSuccess = 1f;
        public const float SuspensionOnError = 1f;
        public const float SuspensionOnOutOfSessions = 15f;
        public const float SuspensionOnNoInternetConnection = 60;

        private bool isBusy = false;
        private SessionContext sessionContext;
        private Timer suspensionTimer;
        private BackgroundServiceState state;
        /// <summary>
        /// Work list for the current run; StartService fills it and StopService empties it.
        /// </summary>
        private Queue<ApplicationSession> sessionsToSync = new Queue<ApplicationSession>();
        private Framework.API.Endpoint.ApplicationSessions server;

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

            //Only fill in Queue from scratch
            if (sessionsToSync.Count == 0)
            {
                // Selects rows with no upload yet or edited after the last one. A failed upload
                // leaves SynchronisedAt unchanged, so that row comes back on the next start.
                foreach (var session in sessionContext.ApplicationSessions.SelectWhere("WHERE SynchronisedAt == null || ModifiedAt > SynchronisedAt"))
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
            // Update runs every frame, so this flag stops a second request from starting while one
            // is in flight.
            if (isBusy)
                return;

            if (state != BackgroundServiceState.Running)
                return;

            if (sessionsToSync.Count == 0)
            {
                // With nothing left to send, the service waits fifteen seconds before it queries
                // the database again.
                SuspendService(SuspensionOnOutOfSessions);
                return;
            }

            isBusy = true;

            var sessionToSync = sessionsToSync.Dequeue();

            server.PutOne(sessionToSync).Then(doc =>
            {
                // Copying ModifiedAt into SynchronisedAt keeps the row out of the StartService
                // filter until it is modified again.
                sessionToSync.SynchronisedAt = sessionToSync.ModifiedAt;
                sessionContext.ApplicationSessions.Update(sessionToSync);
                sessionContext.SaveChanges();
                SuspendService(SuspensionOnSuccess);

            }).Catch(e =>
            {
                if (e is SendSessionDataUnavailableException)
                {
                    //Due to the fact that this is an Application Session we do not want to suspend the
                    //background tasks. But the session is here just for documentation
                }
                else if (e is RequestErrorException || e is ApiFormatException)
                {
                    Debug.LogException(e);
                }
                // Errors are not retried in place: the suspension clears the queue, and the
                // unchanged row is reloaded when the service resumes after one second.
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

            // Paired with the unsubscribe in ResumeService, so the handler is removed each time it
            // fires.
            suspensionTimer.OnTimerDepleted += ResumeService;
            suspensionTimer.Start(timeInSeconds, false);
        }

        private void ResumeService()
        {
            suspensionTimer.OnTimerDepleted -= ResumeService;

            StartService();
        }

        /// <summary>
        /// Zenject method injection takes the place of a constructor, which a MonoBehaviour cannot
        /// use; the timer it creates is needed by Start and by every suspension.
        /// </summary>
        [Inject]
        public void MonoConstructor(SessionContext sessionContext, TimerFactory timerFactory, Framework.API.Endpoint.ApplicationSessions server)
        {
            this.sessionContext = sessionContext;
            this.suspensionTimer = timerFactory.Create();
            this.server = server;
        }

        public void Start()
        {
            SuspendService(2f);
        }
    }
}
