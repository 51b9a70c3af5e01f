/*
 * Checks how sessions left open are closed when the next run starts on the same data folder. The
 * first test never disposes its run and only disposes its server; the second disposes the run
 * normally. AtNextStart then boots a new run, waits for the login scene and returns one string
 * with every stored session's end type per level, followed by the mission and objective results,
 * so each test needs only one assertion.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Torrotec.Framework;
using UnityEngine;
using Xunit;

namespace Game.Tests.Missions
{
    public class LifeTimeTests
    {
        private static string Show(IEnumerable<BaseSession> sessions, Func<BaseSession, object> what)
        {
            // Sorting by SerialNumber puts rows in creation order, so the expected strings do not
            // depend on the order SelectWhere returns them in.
            return string.Join(" ", sessions.OrderBy(s => s.SerialNumber).Select(what));
        }

        // Starts again on the same folder; the stored end types of the application | player | mission | objective
        // sessions, then the mission | objective results.
        private static string AtNextStart()
        {
            using (var run = new GameRun(Application.persistentDataPath))
            {
                run.RunUntil(() => run.IsLoaded(run.Scenes.LoginScene));
                var sessions = run.Container.Resolve<SessionContext>();
                // The casts below depend on this order: index 2 holds mission sessions and index 3
                // holds objective sessions.
                var levels = new IEnumerable<BaseSession>[] { sessions.ApplicationSessions.SelectWhere(""), sessions.PlayerSessions.SelectWhere(""),
                    sessions.MissionSessions.SelectWhere(""), sessions.ObjectiveSessions.SelectWhere("") };
                // Rule checked on every row: the end type is None exactly when EndedAt is null.
                Assert.All(levels.SelectMany(l => l), s => Assert.Equal(s.GetSessionEndType() == SessionEndType.None, s.EndedAt == null));
                return string.Join(" | ", levels.Select(l => Show(l, s => s.GetSessionEndType())))
                    + " | " + Show(levels[2], s => ((MissionSession)s).GetResult()) + " | " + Show(levels[3], s => ((ObjectiveSession)s).GetResult());
            }
        }

        [Fact]
        public void ACrashedRunsSessionsAreClosedAsAbnormalAtTheNextStart()
        {
            var crashed = new GameRun();
            Play.LogIn(crashed);
            Play.Mission(crashed, 1, MissionResult.Completed, 400);
            Play.Start(crashed, 3);
            crashed.Server.Dispose();

            // Traced: the crashed application session is Abnormal and the new run's own is still
            // None; mission 1 ended Standard, while mission 3 was left open and becomes Abnormal,
            // with result Unknown.
            Assert.Equal("Abnormal None | Abnormal | Standard Abnormal | Standard Abnormal | Completed Unknown | Completed Unknown", AtNextStart());
        }

        [Fact]
        public void QuitEndsTheOpenSessionsAndAbortsTheRunningMission()
        {
            using (var quit = new GameRun())
            {
                Play.LogIn(quit);
                Play.Start(quit, 1);
            }

            // Disposing the run ends every open level as StandardOnQuit, and the running mission
            // and its objective get the result Aborted.
            Assert.Equal("StandardOnQuit None | StandardOnQuit | StandardOnQuit | StandardOnQuit | Aborted | Aborted", AtNextStart());
        }
    }
}
