using System.Linq;
using Torrotec.Framework;
using Xunit;

namespace Game.Tests.Start
{
    public class StartTests
    {
        [Fact]
        public void BootRoutesToLoginWithTheApplicationSessionSent()
        {
            string folder;
            using (var run = new GameRun())
            {
                run.RunUntil(() => run.IsLoaded(run.Scenes.LoginScene));

                var session = run.Container.Resolve<IApplicationSessionService>().ActiveSession;
                Assert.NotNull(session);
                run.RunUntil(() => run.Server.Sessions.ContainsKey(session.Id.ToString()));
                Assert.True(run.IsLoaded(run.Scenes.MenuBackgroundScene));
                folder = UnityEngine.Application.persistentDataPath;
            }

            // A second start on the same folder opens the database the first one left.
            using (var again = new GameRun(folder))
            {
                again.RunUntil(() => again.IsLoaded(again.Scenes.LoginScene));
                Assert.Equal(2, again.Container.Resolve<SessionContext>().ApplicationSessions.SelectWhere("").Count());
            }
        }

        [Fact]
        public void ConsoleAnswersTypedCommands()
        {
            using (var run = new GameRun())
            {
                run.RunUntil(() => run.IsLoaded(run.Scenes.LoginScene));

                Assert.Contains("- Help Session", run.Type("Help"));
                Assert.StartsWith("Application: {", run.Type("Session.GetCustomData"));
                Assert.Equal("1.0.2", run.Type("Global.Version"));
                Assert.Equal("Command not found.", run.Type("Global.Nothing"));
                Assert.Equal("Command found but an incorrect amount of parameters is supplied.", run.Type("Global.Version 3"));
                Assert.Equal("Command found but one or more parameters are not matching type.", run.Type("Global.DebugLevel x"));
            }
        }
    }
}
