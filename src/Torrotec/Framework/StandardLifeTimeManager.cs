/*
 * Keeps stored session records consistent across application runs for services injected by
 * Zenject. Update drives a one-time start-up on the second frame, which initialises the time
 * service. Whether that succeeds or fails, sessions still marked open are closed as Abnormal, and
 * a new application session starts if the service allows it. On quit, whichever application,
 * player, mission and objective sessions are still active are ended as StandardOnQuit. CloseIframe
 * is a separate static helper that leaves fullscreen and asks the hosting browser page to hide and
 * close the frame containing the build.
 */
using Torrotec.Framework.Time;
using System;
using System.Linq;
using UnityEngine;
using Zenject;

namespace Torrotec.Framework
{
    /// <summary>
    /// Responsible for managing internal Session states.
    /// Restarts interrupted sessions when device locked down.
    /// Ends active sessions when application is closed.
    /// </summary>
    public class StandardLifeTimeManager : MonoBehaviour
    {
        protected SessionContext sessionContext;
        protected ITimeService timeService;
        protected IApplicationSessionService applicationSessionService;
        protected IPlayerSessionService playerSessionService;
        protected IMissionSessionService missionSessionService;
        protected IObjectiveSessionService objectiveSessionService;
        protected IPlayerService playerService;
        /// <summary>
        /// Set once start-up has been requested; from then on DeferredInitialize returns at once.
        /// </summary>
        bool intialized;
        /// <summary>
        /// Records that one Update has already passed, so the start-up work waits for the second
        /// frame.
        /// </summary>
        bool secondFrame;

        /// <summary>
        /// Zenject calls this method to supply the dependencies, because a MonoBehaviour cannot
        /// receive them through a constructor.
        /// </summary>
        [Inject]
        public void MonoConstructor(
            SessionContext sessionContext,
            Torrotec.Framework.Time.ITimeService timeService,
            IPlayerService playerService,
            IApplicationSessionService applicationSessionService,
            IPlayerSessionService playerSessionService,
            IMissionSessionService missionSessionService,
            IObjectiveSessionService objectiveSessionService)
        {
            this.sessionContext = sessionContext;
            this.timeService = timeService;
            this.playerService = playerService;
            this.applicationSessionService = applicationSessionService;
            this.playerSessionService = playerSessionService;
            this.missionSessionService = missionSessionService;
            this.objectiveSessionService = objectiveSessionService;
        }

        public void Update()
        {
            DeferredInitialize();
        }

        /// <summary>
        /// Trace: on the first Update both flags are false, so only secondFrame becomes true. On
        /// the second, Initialize is called, intialized becomes true, and the last line sets
        /// secondFrame true again, which no longer matters. Every later call returns at the first
        /// check, so Initialize is called only once even though its promise settles later.
        /// </summary>
        private void DeferredInitialize()
        {
            if (intialized)
            {
                return;
            }

            if (secondFrame)
            {
                // The success and failure handlers run the same clean-up and start, so a failed
                // time service initialisation does not stop session recovery.
                timeService.Initialize()
                    .Then(() =>
                    {
                        CloseAllSessions();

                        TryStartApplicationSession();
                    })
                    .Catch(e =>
                    {
                        CloseAllSessions();

                        TryStartApplicationSession();
                    });

                // Set synchronously, before the promise settles, so frames that pass while the
                // time service is still initialising do not call Initialize again.
                intialized = true;
                secondFrame = false;
            }

            secondFrame = true;
        }

        public void OnApplicationQuit()
        {
            EndActiveSessionsOnQuit();
        }

        // Close any sessions left active from last time the client was runned
        private void CloseAllSessions()
        {
            // Sessions still open (None) at startup were never ended. They are marked Abnormal
            // and given an end time, and one save covers all four types, skipped when nothing
            // matched.
            bool needsSaveChanges = false;

            // Queried before the new application session is started, so only sessions still marked
            // None from before are matched.
            var availableAppSessions = sessionContext.ApplicationSessions
                .SelectWhere("WHERE SessionEndType == ?", SessionEndType.None);

            foreach (ApplicationSession applicationSession in availableAppSessions)
            {
                // The end time is the current UTC time, or one second after the start when the
                // clock is not past it, so EndedAt never precedes StartedAt. Example: a start of
                // 10:05:00 with the clock at 10:04:00 gives 10:05:01, and with the clock at
                // 10:06:00 it gives 10:06:00. The other three loops use the same rule.
                DateTime date = timeService.GetDateTime(TimeFormat.UTC) > applicationSession.StartedAt
                    ? timeService.GetDateTime(TimeFormat.UTC)
                        : applicationSession.StartedAt + TimeSpan.FromTicks(TimeSpan.TicksPerSecond);

                applicationSession.SetSessionEndType(SessionEndType.Abnormal);
                applicationSession.ModifiedAt = date;
                applicationSession.EndedAt = date;
                sessionContext.ApplicationSessions.Update(applicationSession);

                needsSaveChanges = true;
            }

            // Player sessions whose group id is Guid.Empty are deleted outright instead of being
            // closed as Abnormal.
            var invalidPlayerSessions = sessionContext.PlayerSessions
                .SelectWhere("WHERE PlayerGroupId == ?", Guid.Empty);

            // RemoveRange runs and the save flag is set only when at least one such row exists.
            if (invalidPlayerSessions.Count() > 0)
            {
                sessionContext.PlayerSessions.RemoveRange(invalidPlayerSessions);
                needsSaveChanges = true;
            }

            var availablePlayerSessions = sessionContext.PlayerSessions
                .SelectWhere("WHERE SessionEndType == ?", SessionEndType.None);

            foreach (PlayerSession playerSession in availablePlayerSessions)
            {
                DateTime date = timeService.GetDateTime(TimeFormat.UTC) > playerSession.StartedAt
                    ? timeService.GetDateTime(TimeFormat.UTC)
                        : playerSession.StartedAt + TimeSpan.FromTicks(TimeSpan.TicksPerSecond);

                playerSession.SetSessionEndType(SessionEndType.Abnormal);
                playerSession.ModifiedAt = date;
                playerSession.EndedAt = date;
                sessionContext.PlayerSessions.Update(playerSession);

                needsSaveChanges = true;
            }

            var availableMissionSessions = sessionContext.MissionSessions
                .SelectWhere("WHERE SessionEndType == ?", SessionEndType.None);

            foreach (MissionSession missionSession in availableMissionSessions)
            {
                DateTime date = timeService.GetDateTime(TimeFormat.UTC) > missionSession.StartedAt
                    ? timeService.GetDateTime(TimeFormat.UTC)
                        : missionSession.StartedAt + TimeSpan.FromTicks(TimeSpan.TicksPerSecond);

                missionSession.SetSessionEndType(SessionEndType.Abnormal);
                missionSession.ModifiedAt = date;
                missionSession.EndedAt = date;
                sessionContext.MissionSessions.Update(missionSession);

                needsSaveChanges = true;
            }

            var availableObjectiveSessions = sessionContext.ObjectiveSessions
                .SelectWhere("WHERE SessionEndType == ?", SessionEndType.None);

            foreach (ObjectiveSession objectiveSession in availableObjectiveSessions)
            {
                DateTime date = timeService.GetDateTime(TimeFormat.UTC) > objectiveSession.StartedAt
                    ? timeService.GetDateTime(TimeFormat.UTC)
                        : objectiveSession.StartedAt + TimeSpan.FromTicks(TimeSpan.TicksPerSecond);

                objectiveSession.SetSessionEndType(SessionEndType.Abnormal);
                objectiveSession.ModifiedAt = date;
                objectiveSession.EndedAt = date;
                sessionContext.ObjectiveSessions.Update(objectiveSession);

                needsSaveChanges = true;
            }

            if (needsSaveChanges)
            {
                sessionContext.SaveChanges();
            }
        }

        /// <summary>
        /// The application session service decides whether a session may start, so StartSession is
        /// not called when it refuses.
        /// </summary>
        private void TryStartApplicationSession()
        {
            if (applicationSessionService.CanStartSession())
            {
                applicationSessionService.StartSession();
            }
        }

        /// <summary>
        /// Ends each active session as StandardOnQuit, in application, player, mission, objective
        /// order, so the startup query for open (None) sessions does not match them next time.
        /// </summary>
        private void EndActiveSessionsOnQuit()
        {
            if (applicationSessionService.ActiveSession != null)
            {
                applicationSessionService.EndSession(SessionEndType.StandardOnQuit);
            }

            if (playerSessionService.ActiveSession != null)
            {
                playerSessionService.EndSession(SessionEndType.StandardOnQuit);
            }

            if (missionSessionService.ActiveSession != null)
            {
                // Quitting mid-mission stores an Aborted result alongside the StandardOnQuit end
                // type; objectives are handled the same way below.
                missionSessionService.ActiveSession.SetResult(MissionResult.Aborted);
                missionSessionService.EndSession(SessionEndType.StandardOnQuit);
            }

            if (objectiveSessionService.ActiveSession != null)
            {
                objectiveSessionService.ActiveSession.SetResult(MissionResult.Aborted);
                objectiveSessionService.EndSession(SessionEndType.StandardOnQuit);
            }
        }
    }

    /// <summary>
    /// Exit path for a build running inside a browser iframe; Application.ExternalEval runs the
    /// given JavaScript in the page hosting the build.
    /// </summary>
    public static class CloseIframe
    {
        public static void Close(string elementId = "widgetOverlay")
        {
            Screen.fullScreen = false;
            // Adds the hidden class to the element in the parent document whose id is elementId,
            // widgetOverlay by default; elementId is inserted into the script text exactly as
            // given.
            Application.ExternalEval(@"window.parent.document.getElementById('" + elementId + "').classList.add('hidden');");

            // Also posts the string closeIframe to the parent window with target origin '*'; the
            // guard makes this a no-op when there is no parent or it lacks postMessage.
            Application.ExternalEval(@"
            var parent = window.parent;
            if (parent && parent.postMessage)
            {
                parent.postMessage('closeIframe', '*');
            };");
        }
    }
}
