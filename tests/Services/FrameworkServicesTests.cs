/*
 * Walks SaveDataService through each session level in the order of the SessionType enum. For each
 * level, defining a variable must fail until that level's session is started; then one string
 * variable is defined and set. Afterwards each level must still return its own value, and a
 * generic variable of a reference type is tested on the application session.
 */
using System;
using System.Collections.Generic;
using Torrotec.Framework;
using Torrotec.Framework.API;
using Xunit;

namespace Game.Tests.Services
{
    public class FrameworkServicesTests
    {
        // Each level is refused until its session starts, then keeps its own value. A start that its
        // session refuses leaves nothing started, so the next start goes through.
        [Fact]
        public void SaveDataKeepsAValueAtEachStartedSessionLevel()
        {
            using (var run = new GameRun())
            {
                run.RunUntil(() => run.IsLoaded(run.Scenes.LoginScene));
                var c = run.Container;
                var save = (SaveDataService)c.Resolve<ISaveDataService>();
                var missions = c.Resolve<IMissionService>();
                var players = c.Resolve<IPlayerService>();
                // The user must be stored before Login accepts it; an unknown random user throws
                // UserNotFoundException.
                var user = c.Resolve<IUserService>().Update("anna.cook@example.com", "kitchen1", new UserDTO { Id = Guid.NewGuid().ToString(), DisplayName = "Anna" }, "token");
                // Indexed by (int)level, so this relies on SessionType values running 0 to 3 in
                // the order application, player, mission, objective. Index 0 does nothing because
                // the application session is already running at boot.
                var starts = new Action[]
                {
                    () => { },
                    () =>
                    {
                        Assert.Throws<UserNotFoundException>(() => players.Login(new User { Id = Guid.NewGuid() }, AuthenticationType.Remote));
                        players.Login(user, AuthenticationType.Remote);
                    },
                    () =>
                    {
                        missions.LoadMission("TapGame.InfectedWounds.1");
                        // Starting an objective before its mission is started is refused; the
                        // mission is started only after that.
                        Assert.Throws<StartSessionException>(() => c.Resolve<IObjectiveService>().StartObjective(missions.LoadedMission, 1));
                        missions.StartMission();
                    },
                    () => c.Resolve<IObjectiveService>().StartObjective(missions.LoadedMission, 1),
                };

                foreach (SessionType level in Enum.GetValues<SessionType>())
                {
                    if (level != SessionType.ApplicationSession)
                    {
                        // The message names the level that is not started.
                        Assert.Equal("Cannot define variable: session of type " + level + " is not started", Assert.Throws<Exception>(() => save.DefineString("note", level)).Message);
                    }
                    starts[(int)level]();
                    save.DefineString("note", level);
                    save.SetString("note", level.ToString(), level);
                }
                foreach (SessionType level in Enum.GetValues<SessionType>())
                {
                    // The same name, "note", holds a separate value at every level.
                    Assert.Equal(level.ToString(), save.GetString("note", level));
                }

                // A variable of another reference type starts as null and can be set.
                var application = c.Resolve<IApplicationSessionService>();
                application.DefineVariable<List<object>>("marks");
                application.SetVariable("marks", new List<object> { "A" });
                Assert.Equal("A", application.GetVariable<List<object>>("marks")[0]);
            }
        }
    }
}
