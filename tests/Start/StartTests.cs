/*
 * Covers boot, the console and the scene loader. A fresh run reaches the login scene with its
 * application session sent, and a second run on the same folder sees both runs' sessions. The
 * console answers commands and reports errors, writes the user's group once and later only by
 * reference, keeps commands after a second Global is removed, and does not throw when completing
 * an emptied line. The loader reports a run started inside its own completion handler.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using Torrotec.Framework;
using Torrotec.Framework.API;
using Torrotec.Framework.Console;
using Torrotec.Framework.Console.Commands;
using UnityEngine;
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
                // The folder is read while the first run is alive, so the second run can reopen
                // the same data.
                folder = UnityEngine.Application.persistentDataPath;
            }

            // A second start on the same folder opens the database the first one left.
            using (var again = new GameRun(folder))
            {
                again.RunUntil(() => again.IsLoaded(again.Scenes.LoginScene));
                // Two rows: the first run's application session and this run's own.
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
                // One extra argument fails the parameter count, while "x" for DebugLevel fails the
                // type check.
                Assert.Equal("Command found but an incorrect amount of parameters is supplied.", run.Type("Global.Version 3"));
                Assert.Equal("Command found but one or more parameters are not matching type.", run.Type("Global.DebugLevel x"));

                // The player's group is met again in its organisation's groups: written once, then as a reference.
                var organisation = new OrganisationDTO { Id = "deee4bd1-67ce-4c11-a007-2cd5fc8513c4", DisplayName = "Harbour Kitchens" };
                run.Container.Resolve<IOrganisationService>().Update(organisation);
                // This id matches the CurrentGroupId that LogIn gives the user, so Find below
                // returns this group.
                run.Container.Resolve<IGroupService>().Update(new GroupDTO { Id = "5b4d1407-2872-44a6-822c-ac9cce1f2396", DisplayName = "Line cooks", Organisation = organisation });
                var user = Missions.Play.LogIn(run);
                user.CurrentGroup = run.Container.Resolve<IGroupService>().Find(user.CurrentGroupId);
                run.Container.Resolve<IUserService>().Update(user);
                // After the group's name, the organisation's Groups array must hold only a
                // {"$ref": n} object. The \1 backreference requires n to equal the $id written for
                // the group earlier in the text.
                Assert.Matches(@"""Line cooks"",[^$]*""Groups"": \[\s*\{\s*""\$ref"": ""(\d+)""\s*}\s*]\s*},\s*""\$id"": ""\1""", run.Type("User.ById " + user.Id));

                // A second Global registered and removed again takes only its own commands along.
                var commands = run.Container.Resolve<CommandService>();
                var second = new Global();
                commands.AddCommandClass(second);
                commands.RemoveCommandClass(second);
                // Global.DateTime still answering shows that removing the second instance left the
                // first instance's commands in place.
                Assert.StartsWith("UTC: ", run.Type("Global.DateTime"));

                // Tab on a line typed and deleted again completes nothing.
                var thrown = new List<string>();
                // Collects only exception logs for the duration of the Tab press.
                Application.LogCallback log = (message, stack, type) => { if (type == LogType.Exception) thrown.Add(message); };
                Application.logMessageReceived += log;
                var input = Object.FindObjectOfType<ConsoleController>().GetComponentInChildren<TMP_InputField>();
                foreach (var typed in new[] { "Glo", "" })
                {
                    input.text = typed;
                    // One frame per value lets the input field process typing "Glo" and then
                    // clearing it.
                    Player.Frame();
                }
                Input.Press(KeyCode.Tab);
                run.RunUntil(() => Input.GetKeyUp(KeyCode.Tab));
                Application.logMessageReceived -= log;
                // The tuple check requires both an empty line and no exceptions logged.
                Assert.Equal(("", 0), (input.text, thrown.Count));
            }
        }

        // A completion handler that starts another run and subscribes to it hears that run end too.
        [Fact]
        public void TheLoaderReportsARunStartedInACompletionHandler()
        {
            using (var run = new GameRun())
            {
                run.RunUntil(() => run.IsLoaded(run.Scenes.LoginScene));
                var loader = run.Container.Resolve<SceneLoader>();
                var heard = new List<string>();
                loader.EnqueueSceneForLoading(run.Scenes.HelpScene);
                loader.Start();
                // Subscribed after Start; it is still heard because the loader finishes over later
                // frames.
                loader.OnOperationComplete += (s, e) =>
                {
                    heard.Add("loaded");
                    loader.EnqueueSceneForUnloading(run.Scenes.HelpScene);
                    // A second run is started and subscribed from inside the first run's
                    // completion handler.
                    loader.Start();
                    loader.OnOperationComplete += (s2, e2) => heard.Add("unloaded");
                };
                run.RunUntil(() => heard.Count > 0 && loader.State == SceneLoaderState.Idle);

                // Exactly two entries also show the first handler did not fire again when the
                // unload completed.
                Assert.Equal(new[] { "loaded", "unloaded" }, heard);
                Assert.False(run.IsLoaded(run.Scenes.HelpScene));
            }
        }
    }
}
