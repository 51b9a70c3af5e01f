using System;
using System.Collections.Generic;
using JWT.Algorithms;
using JWT.Builder;
using Torrotec.Framework;
using Torrotec.Framework.API;
using Torrotec.Framework.MessageFormat;
using Torrotec.Framework.Utilities;
using Xunit;

namespace Game.Tests.Services
{
    public class FrameworkServicesTests
    {
        [Fact]
        public void LocalisationGivesSeededAndFormattedTexts()
        {
            using (var run = new GameRun())
            {
                run.RunUntil(() => run.IsLoaded(run.Scenes.LoginScene));
                var texts = run.Container.Resolve<ILocalisationService>();
                var formatter = run.Container.Resolve<IMessageFormatter>();

                Assert.Equal("You are logged in.", texts.GetTranslation("Login.Success", formatter));
                Assert.Equal("Welcome, Anna!", texts.GetTranslation("Profile.Welcome", formatter, new Dictionary<string, object> { { "user", "Anna" } }));
                Assert.Equal("Translation NOT found", texts.GetTranslation("No.Such.Key", formatter));
            }
        }

        // Each level is refused until its session starts, then keeps its own value.
        [Fact]
        public void SaveDataKeepsAValueAtEachStartedSessionLevel()
        {
            using (var run = new GameRun())
            {
                run.RunUntil(() => run.IsLoaded(run.Scenes.LoginScene));
                var c = run.Container;
                var save = (SaveDataService)c.Resolve<ISaveDataService>();
                var missions = c.Resolve<IMissionService>();
                var user = c.Resolve<IUserService>().Update("anna.cook@example.com", "kitchen1", new UserDTO { Id = Guid.NewGuid().ToString(), DisplayName = "Anna" }, "token");
                var starts = new Action[]
                {
                    () => { },
                    () => c.Resolve<IPlayerService>().Login(user, AuthenticationType.Remote),
                    () => { missions.LoadMission("TapGame.InfectedWounds.1"); missions.StartMission(); },
                    () => c.Resolve<IObjectiveService>().StartObjective(missions.LoadedMission, 1),
                };

                foreach (SessionType level in Enum.GetValues<SessionType>())
                {
                    if (level != SessionType.ApplicationSession)
                    {
                        Assert.Equal("Cannot define variable: session of type " + level + " is not started", Assert.Throws<Exception>(() => save.DefineString("note", level)).Message);
                    }
                    starts[(int)level]();
                    save.DefineString("note", level);
                    save.SetString("note", level.ToString(), level);
                }
                foreach (SessionType level in Enum.GetValues<SessionType>())
                {
                    Assert.Equal(level.ToString(), save.GetString("note", level));
                }
            }
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void WidgetDataNamesASingleMissionGameOnlyWithAMission(bool withMission)
        {
            using (var run = new GameRun())
            {
                run.RunUntil(() => run.IsLoaded(run.Scenes.LoginScene));
                var id = Guid.NewGuid();
                var data = withMission ? (object)new { mission = new { id = id.ToString(), displayName = "Wounds" } } : new { token = "t" };
#pragma warning disable CS0618 // HS256 is what the widget tokens use; the package marks it obsolete.
                var token = JwtBuilder.Create().WithAlgorithm(new HMACSHA256Algorithm()).WithSecret("key").AddClaim("data", data).Encode();
#pragma warning restore CS0618
                UnityEngine.Object.FindObjectOfType<RequestParameters>().SetRequestParameters("?widgetInputData=" + token);

                Guid missionId;
                Assert.Equal(withMission, run.Container.Resolve<IWidgetDataHandler>().IsSingleMissionGame(out missionId));
                Assert.Equal(withMission ? id : Guid.Empty, missionId);
            }
        }
    }
}
