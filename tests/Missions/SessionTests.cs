using System.Linq;
using Torrotec.Framework;
using Xunit;

namespace Game.Tests.Missions
{
    public class SessionTests
    {
        [Fact]
        public void MissionAndObjectiveSessionsAreStoredUnderThePlayerSession()
        {
            using (var run = new GameRun())
            {
                Play.LogIn(run);
                Play.Start(run, 1);
                var player = run.Container.Resolve<IPlayerSessionService>().ActiveSession;
                var mission = run.Container.Resolve<IMissionSessionService>().ActiveSession;
                var objective = run.Container.Resolve<IObjectiveSessionService>().ActiveSession;
                Assert.Equal(player.Id, mission.PlayerSessionID);
                Assert.Equal(mission.Id, objective.MissionSessionID);

                var saveData = run.Container.Resolve<ISaveDataService>();
                saveData.DefineString("Answer", SessionType.MissionSession);
                saveData.SetString("Answer", "yes", SessionType.MissionSession);
                saveData.CurrentObjectiveScore = 400;
                var objectives = run.Container.Resolve<IObjectiveService>();
                objectives.EndObjective(MissionResult.Completed);
                objectives.StartObjective(run.Container.Resolve<IMissionService>().LoadedMission, 1);
                saveData.CurrentObjectiveScore = 250;
                objectives.EndObjective(MissionResult.Failed);
                run.Container.Resolve<IMissionService>().EndMission(MissionResult.Completed);

                var sessions = run.Container.Resolve<SessionContext>();
                var stored = sessions.MissionSessions.Find(mission.Id);
                Assert.Equal("yes", stored.CustomData["Answer"]);
                Assert.Empty(objective.CustomData);
                Assert.Equal((MissionResult.Completed, SessionEndType.Standard, 650), (stored.GetResult(), stored.GetSessionEndType(), stored.GetScore()));
                Assert.NotNull(stored.EndedAt);
                Assert.Equal(new[] { (400, MissionResult.Completed), (250, MissionResult.Failed) },
                    sessions.ObjectiveSessions.SelectWhereNonTracked("WHERE MissionSessionID == ?", mission.Id).OrderBy(o => o.SerialNumber).Select(o => (o.Score, o.GetResult())));
            }
        }
    }
}
