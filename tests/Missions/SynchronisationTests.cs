/*
 * Checks that each session level reaches the test API server when it is started, changed and
 * ended, that rows made while the server is stopped arrive once a server is back on the same port,
 * and how the clock is set. Sent reads one attribute of a session as the server stored it, as JSON
 * text, so strings compare with their quotes ("\"none\"") and numbers without them ("400").
 */
using System;
using System.Linq;
using Torrotec.Framework;
using Torrotec.Framework.Time;
using UnityEngine;
using Xunit;

namespace Game.Tests.Missions
{
    public class SynchronisationTests
    {
        private static string Sent(ApiServer.Server server, Guid id, string attribute)
        {
            System.Text.Json.Nodes.JsonObject data;
            // Returns null both when the server has no such session and when the attribute is
            // absent.
            return server.Sessions.TryGetValue(id.ToString(), out data) ? data["attributes"]?[attribute]?.ToJsonString() : null;
        }

        [Fact]
        public void EachLevelIsSentWhenStartedChangedAndEnded()
        {
            using (var run = new GameRun())
            {
                Play.LogIn(run);
                // The player session must have been sent before the mission starts.
                run.RunUntil(() => run.Container.Resolve<IPlayerSessionService>().ActiveSession.SynchronisedAt != null);
                var missions = run.Container.Resolve<IMissionService>();
                missions.LoadMission("TapGame.InfectedWounds.1");
                missions.StartMission();
                var mission = run.Container.Resolve<IMissionSessionService>().ActiveSession;
                run.RunUntil(() => Sent(run.Server, mission.Id, "sessionEndType") == "\"none\"");
                var objectives = run.Container.Resolve<IObjectiveService>();
                objectives.StartObjective(missions.LoadedMission, 1);
                var objective = run.Container.Resolve<IObjectiveSessionService>().ActiveSession;
                run.RunUntil(() => Sent(run.Server, objective.Id, "sessionEndType") == "\"none\"");
                var saveData = run.Container.Resolve<ISaveDataService>();
                saveData.DefineString("Answer", SessionType.MissionSession);
                saveData.SetString("Answer", "yes", SessionType.MissionSession);
                // A variable defined and set at mission level reaches the server as that session's
                // appSpecificData object.
                run.RunUntil(() => Sent(run.Server, mission.Id, "appSpecificData") == "{\"Answer\":\"yes\"}");

                saveData.CurrentObjectiveScore = 400;
                objectives.EndObjective(MissionResult.Completed);
                missions.EndMission(MissionResult.Completed);
                // Ending the objective and then the mission sends the result and score. The
                // mission's score equals the single objective's 400.
                run.RunUntil(() => Sent(run.Server, mission.Id, "missionResult") == "\"completed\"" && Sent(run.Server, objective.Id, "score") == "400");
                Assert.Equal("400", Sent(run.Server, mission.Id, "score"));
                Assert.Equal("\"standard\"", Sent(run.Server, objective.Id, "sessionEndType"));
                // Finally every change has been sent, so nothing is left pending.
                run.RunUntil(() => mission.SynchronisedAt >= mission.ModifiedAt && objective.SynchronisedAt >= objective.ModifiedAt);
            }
        }

        [Fact]
        public void RowsMadeWhileTheServerWasDownArriveOnceItIsBack()
        {
            using (var run = new GameRun())
            {
                run.RunUntil(() => run.IsLoaded(run.Scenes.LoginScene));
                var application = run.Container.Resolve<IApplicationSessionService>();
                // The application row is sent once before the server stops, so every later change
                // is made offline.
                run.RunUntil(() => application.ActiveSession.SynchronisedAt != null);
                run.Server.Stop();
                var saveData = run.Container.Resolve<ISaveDataService>();
                saveData.DefineString("Device", SessionType.ApplicationSession);
                saveData.SetString("Device", "tablet", SessionType.ApplicationSession);
                Play.LogIn(run);
                Play.Mission(run, 1, MissionResult.Completed, 400);
                var sessions = run.Container.Resolve<SessionContext>();
                var player = run.Container.Resolve<IPlayerSessionService>().ActiveSession;
                var mission = sessions.MissionSessions.SelectWhere("").Single();
                var objective = sessions.ObjectiveSessions.SelectWhere("").Single();
                var rows = new BaseSession[] { application.ActiveSession, player, mission, objective };
                var frames = 0;
                run.RunUntil(() => ++frames == 60);
                // A null SynchronisedAt also makes >= false, so this holds both for rows never
                // sent and for rows sent before their last change.
                Assert.All(rows, r => Assert.False(r.SynchronisedAt >= r.ModifiedAt));

                // A fresh server on the same port holds only what is sent after the restart.
                using (var back = new ApiServer.Server())
                {
                    back.Start(run.Server.Port);
                    // Game time runs 20 times faster, so any retry waits measured in scaled time
                    // pass sooner within the 3000 limit.
                    Time.timeScale = 20;
                    run.RunUntil(() => rows.All(r => r.SynchronisedAt >= r.ModifiedAt), 3000);
                    Assert.Equal("{\"Device\":\"tablet\"}", Sent(back, application.ActiveSession.Id, "appSpecificData"));
                    Assert.NotNull(Sent(back, player.Id, "startedAt"));
                    Assert.Equal("\"completed\"", Sent(back, mission.Id, "missionResult"));
                    Assert.Equal("400", Sent(back, objective.Id, "score"));
                }
            }
        }

        [Fact]
        public void TheClockIsTheServersTimeAdvancedSinceItWasTaken()
        {
            using (var run = new GameRun())
            {
                run.RunUntil(() => run.IsLoaded(run.Scenes.LoginScene));
                Assert.Contains("(Synced with server)", run.Type("Global.DateTime"));
                // With the server up, the service's time must lie within -2 to +1 seconds of the
                // machine's UTC.
                Assert.InRange((run.Container.Resolve<ITimeService>().GetDateTime() - DateTime.UtcNow).TotalSeconds, -2, 1);

                // A clock taken later (here after a 10 s frame) keeps the server's time too.
                Engine.Step(10);
                // The late instance is built from the container and initialized after the 10 s
                // step; its time must still match real UTC.
                var late = run.Container.Instantiate<RemoteTimeService>();
                late.Initialize();
                run.RunUntil(() => late.IsInitialized);
                Assert.InRange((late.GetDateTime() - DateTime.UtcNow).TotalSeconds, -2, 1);
            }
        }

        [Fact]
        public void WithoutTheServerTheClockIsTheDevicesInAnyZone()
        {
            var zone = Environment.GetEnvironmentVariable("TZ");
            // A non-UTC zone, with the cache cleared so .NET reads it, checks that the fallback
            // clock is still compared in UTC and not shifted by the zone's offset.
            Environment.SetEnvironmentVariable("TZ", "Europe/Amsterdam");
            TimeZoneInfo.ClearCachedData();
            try
            {
                using (var run = new GameRun())
                {
                    // The server is stopped before boot, so the time service can only fall back to
                    // the device clock, which the console reports as local time.
                    run.Server.Stop();
                    run.RunUntil(() => run.IsLoaded(run.Scenes.LoginScene));
                    Assert.Contains("(Local time)", run.Type("Global.DateTime"));
                    Assert.InRange((run.Container.Resolve<ITimeService>().GetDateTime() - DateTime.UtcNow).TotalSeconds, -1, 1);

                    // Pings that take long (here a 10 s frame) to fail do not put the clock ahead.
                    var late = run.Container.Instantiate<RemoteTimeService>();
                    late.Initialize();
                    // Stepping after Initialize lets the failing ping finish only after a 10 s
                    // frame.
                    Engine.Step(10);
                    run.RunUntil(() => late.IsInitialized);
                    Assert.InRange((late.GetDateTime() - DateTime.UtcNow).TotalSeconds, -1, 1);
                }
            }
            finally
            {
                // Restores the caller's zone even if an assertion failed.
                Environment.SetEnvironmentVariable("TZ", zone);
                TimeZoneInfo.ClearCachedData();
            }
        }
    }
}
