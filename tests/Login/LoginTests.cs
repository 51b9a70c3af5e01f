/*
 * Drives the login, profile and main-menu screens through whole game runs, checking both what the
 * player sees and what the services and server hold afterwards. Each test starts a GameRun through
 * Start, which also registers the screen scenes. It then waits with RunUntil for a screen or
 * state, acts through Click, LogIn or the input fields, and resolves services from the run's
 * container to check the outcome. The error cases can stop the server and let an HttpListener
 * answer on its address. The offline case starts a second run on the first run's data folder. The
 * last test builds a form by hand without a GameRun.
 */
using System;
using System.Linq;
using System.Net;
using System.Text;
using JWT.Algorithms;
using JWT.Builder;
using TMPro;
using TMPro.UI;
using Torrotec.Framework;
using Torrotec.Framework.Utilities;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using static Game.Tests.Login.Screens;

namespace Game.Tests.Login
{
    // The login, profile and main-menu screens driven as a player does, against the server stand-in.
    public class LoginTests
    {
        [Fact]
        public void ServerLoginKeepsTheGameGroupsCachesTheUserAndOpensTheProfile()
        {
            using (var run = Start())
            {
                // Waiting for the login button makes sure the login scene is built before any
                // object is looked up by name.
                run.RunUntil(() => Find<Button>("Login") != null);
                // The autofill button must not be present once the login scene is up.
                Assert.Null(Find<Button>("Autofill"));
                var password = Find<TMP_InputField>("Password");
                // Eye toggles the password field between plain and hidden text, so two clicks
                // bring it back to Password.
                Click("Eye");
                Assert.Equal(TMP_InputField.ContentType.Standard, password.contentType);
                Click("Eye");
                Assert.Equal(TMP_InputField.ContentType.Password, password.contentType);

                LogIn(run, "Dana.Wash@example.com", "clean4");
                run.RunUntil(() => Find<LocalizedTextMeshPro>("Success").enabled);
                Assert.Equal("You are logged in.", Find<LocalizedTextMeshPro>("Success").text);
                // Both conditions are needed, because the profile scene can be loaded while the
                // login scene is not yet unloaded.
                run.RunUntil(() => run.IsLoaded(run.Scenes.ProfileScene) && !run.IsLoaded(run.Scenes.LoginScene));

                var c = run.Container;
                var player = c.Resolve<IPlayerService>().ActivePlayer;
                // Dana's bakery group is dropped: its organisation has not subscribed to the game.
                Assert.Equal(new[] { "Dishwashers/Harbour Kitchens" }, c.Resolve<IUserGroupSubscriptionService>().Subscriptions(player.Id).Select(s => s.Group.DisplayName + "/" + s.Group.Organisation.DisplayName));
                // The user is found by the lower-case address although the typed address was mixed
                // case, and its stored hash must verify as BCrypt against the typed password.
                Assert.True(BCrypt.Net.BCrypt.Verify("clean4", c.Resolve<IUserService>().GetByEmailAddress("dana.wash@example.com").PasswordHash));
                Assert.Equal(AuthenticationType.Remote, c.Resolve<IPlayerSessionService>().ActiveSession.GetAuthenticationType());
                // The remembered credentials kept in game preferences contain the address as it
                // was typed.
                Assert.Contains("Dana.Wash@example.com", c.Resolve<IGamePreferenceService>().GetGamePreferences().GetString("cachedCredentials"));
            }
        }

        // status -1: nothing listens at the server's address; 0: the stand-in answers; else the address answers this status and body.
        [Theory]
        [InlineData("anna.cook@example.com", "wrong", 0, null, "Error.InvalidCredentials")]
        [InlineData("ben.baker@example.com", "bread2", 0, null, "Error.InvalidUserRights")]
        [InlineData("anna.cook@example.com", "kitchen1", 503, "", "Error.Server.Unknown")]
        [InlineData("anna.cook@example.com", "kitchen1", 200, "<html>Busy</html>", "Error.Server.ResponseParseError")]
        [InlineData("anna.cook@example.com", "kitchen1", -1, null, "Error.Unknown")]
        public void LoginErrorsAreShown(string email, string password, int status, string body, string shown)
        {
            using (var run = Start())
            using (var listener = new HttpListener())
            {
                run.RunUntil(() => Find<Button>("Login") != null);
                // Any status other than 0 stops the server. With -1 nothing answers; with a
                // positive status the listener below takes over its address.
                if (status != 0)
                {
                    run.Server.Stop();
                }
                if (status > 0)
                {
                    // The listener binds the server's own base URL, so the game's requests reach
                    // it without any change to the game.
                    listener.Prefixes.Add(run.Server.BaseUrl);
                    listener.Start();
                    // Answer is not awaited and keeps replying until the listener is disposed at
                    // the end of the using block. For example, 503 with an empty body must show
                    // Error.Server.Unknown, and 200 with an HTML body must show
                    // Error.Server.ResponseParseError.
                    Answer(listener, status, body);
                }

                LogIn(run, email, password);
                run.RunUntil(() => Find<LocalizedTextMeshPro>("Error").enabled);

                // Key holds the translation key rather than translated text, so the check does not
                // depend on language.
                Assert.Equal(shown, Find<LocalizedTextMeshPro>("Error").Key);
                // A failed login leaves no active player and keeps the login button, so the player
                // can try again.
                Assert.False(run.Container.Resolve<IPlayerService>().IsPlayerActive);
                Assert.NotNull(Find<Button>("Login"));
            }
        }

        // The first run caches Anna; the second, on a device without internet, logs her in from that cache at once.
        [Fact]
        public void WithoutInternetTheCachedUserLogsInOnItsOwn()
        {
            string folder;
            using (var run = Start())
            {
                LogIn(run, "anna.cook@example.com", "kitchen1");
                run.RunUntil(() => run.IsLoaded(run.Scenes.ProfileScene));
                // Read while the first run is still open, so the second run can start on the same
                // folder and find the cached credentials.
                folder = UnityEngine.Application.persistentDataPath;
            }
            using (var run = Start(folder))
            {
                // Set before waiting, so the login sees no internet and uses the cache. It is set
                // back to a reachable network afterwards because it is static engine state.
                UnityEngine.Application.internetReachability = UnityEngine.NetworkReachability.NotReachable;
                run.RunUntil(() => run.IsLoaded(run.Scenes.ProfileScene));

                Assert.Equal("Anna Cook", run.Container.Resolve<IPlayerService>().ActivePlayer.DisplayName);
                Assert.Equal(AuthenticationType.Cached, run.Container.Resolve<IPlayerSessionService>().ActiveSession.GetAuthenticationType());
                UnityEngine.Application.internetReachability = UnityEngine.NetworkReachability.ReachableViaLocalAreaNetwork;
            }
        }

        [Theory]
        [InlineData("40000000-0000-0000-0000-000000000001", "InfectedWounds")]
        [InlineData(null, "MainMenu")]
        [InlineData("40000000-0000-0000-0000-000000000099", "MainMenu")]
        public void WebTokenLogsInAndRoutesToItsMission(string mission, string scene)
        {
            using (var run = Start())
            {
                // One fresh id serves as user, group and organisation id; only the mission id
                // differs between the cases.
                var id = Guid.NewGuid().ToString();
#pragma warning disable CS0618 // HS256 is what the widget tokens use; the package marks it obsolete.
                // The token is signed with HMAC-SHA256 and carries all login data under a single
                // data claim.
                var token = JwtBuilder.Create().WithAlgorithm(new HMACSHA256Algorithm()).WithSecret("key").AddClaim("data", new
                {
                    user = new { id, displayName = "Eve" }, group = new { id, displayName = "Cooks" }, organisation = new { id, displayName = "Inn" },
                    mission = new { id = mission }, token = "t",
                }).Encode();
#pragma warning restore CS0618
                // Handing the token in as the widgetInputData query parameter is what makes the
                // game log in without the form.
                UnityEngine.Object.FindObjectOfType<RequestParameters>().SetRequestParameters("?widgetInputData=" + token);

                // A known mission id ends on that mission's scene; a null or unknown id ends on
                // MainMenu.
                run.RunUntil(() => run.IsLoaded(scene));

                // The login scene must be gone in every case, while the menu background loads only
                // when the main menu is the target.
                Assert.Equal((false, scene == "MainMenu"), (run.IsLoaded(run.Scenes.LoginScene), run.IsLoaded(run.Scenes.MenuBackgroundScene)));
                var session = run.Container.Resolve<IPlayerSessionService>().ActiveSession;
                Assert.Equal((AuthenticationType.WebToken, "Cooks"), (session.GetAuthenticationType(), run.Container.Resolve<IPlayerService>().ActivePlayer.CurrentGroup.DisplayName));
                // The session reaches the server only after the scene change, so this waits for it
                // instead of asserting once.
                run.RunUntil(() => run.Server.Sessions.ContainsKey(session.Id.ToString()));
            }
        }

        [Fact]
        public void ProfileAppliesTheChosenGroupToThePlayerAndTheSession()
        {
            using (var run = Start())
            {
                LogIn(run, "anna.cook@example.com", "kitchen1");
                // The null-conditional is needed because the dropdown exists only once the profile
                // scene is built. Non-empty options mean the organisations have been loaded.
                run.RunUntil(() => Find<TextMeshProDropdown>("Organisations")?.options.Count > 0);
                var organisations = Find<TextMeshProDropdown>("Organisations");
                var groups = Find<TextMeshProDropdown>("Groups");
                Assert.Equal("Welcome, Anna Cook!", Find<LocalizedTextMeshPro>("Welcome").text);
                Assert.Equal(new[] { "Green Valley Catering", "Harbour Kitchens" }, organisations.options.Select(o => o.text));
                // Before a choice, the caption prompts for an organisation and the group list is
                // empty.
                Assert.Equal(("Select your organisation", 0), (organisations.captionText.text, groups.options.Count));

                // Choosing the second organisation fills the group dropdown with only that
                // organisation's groups. Continue stays disabled until a group is chosen too.
                organisations.Choose(1);
                Assert.Equal(new[] { "Line cooks" }, groups.options.Select(o => o.text));
                Assert.Equal("Select your group", groups.captionText.text);
                Assert.False(Find<Button>("Continue").interactable);
                groups.Choose(0);
                Click("Continue");
                run.RunUntil(() => run.IsLoaded(run.Scenes.MainMenuScene) && run.IsLoaded(run.Scenes.StartGameScene) && !run.IsLoaded(run.Scenes.ProfileScene));

                Assert.Equal("Line cooks", run.Container.Resolve<IPlayerService>().ActivePlayer.CurrentGroup.DisplayName);
                var session = run.Container.Resolve<IPlayerSessionService>().ActiveSession;
                // Waits until the session the server received carries the chosen group's id in its
                // groupId attribute, since the chosen group is sent after the scene change.
                run.RunUntil(() => run.Server.Sessions.TryGetValue(session.Id.ToString(), out var sent) && (string)sent["attributes"]["groupId"] == "5b4d1407-2872-44a6-822c-ac9cce1f2396");
            }
        }

        [Fact]
        public void MainMenuOpensEachScreenFollowsThePlayerAndLogsOut()
        {
            using (var run = Start())
            {
                var loader = run.Container.Resolve<SceneLoader>();
                // A button counts as shown only while the scene loader is idle, so no click lands
                // during a load.
                Func<string, bool> shows = button => Find<Button>(button) != null && loader.State == SceneLoaderState.Idle;
                LogIn(run, "dana.wash@example.com", "clean4");
                run.RunUntil(() => Find<Button>("Continue")?.interactable == true);
                Click("Continue");
                run.RunUntil(() => shows("Logout"));
                Assert.Equal(("Dana Wash", "Group: Dishwashers", "Organisation: Harbour Kitchens"), (Find<TextMeshProUGUI>("Name").text, Find<LocalizedTextMeshPro>("Group").text, Find<LocalizedTextMeshPro>("Organisation").text));

                var shown = run.Scenes.StartGameScene;
                // Each click must load its scene, unload the scene shown before it, and leave its
                // button present. shown tracks the scene to be unloaded next, starting with the
                // start-game scene the menu opened with.
                foreach (var (button, scene) in new[] { ("Missions", run.Scenes.MissionSelectionScene), ("Settings", run.Scenes.SettingsScene), ("Profile", run.Scenes.ProfileScene) })
                {
                    Click(button);
                    run.RunUntil(() => run.IsLoaded(scene) && !run.IsLoaded(shown) && shows(button));
                    shown = scene;
                }

                // A player with a group who becomes active while the profile is open keeps the group chosen.
                var players = run.Container.Resolve<IPlayerService>();
                var dana = players.ActivePlayer;
                players.Logout(SessionEndType.Standard);
                players.Login(dana, AuthenticationType.Remote);
                // ProfileModel is looked up in the profile scene, which is still open from the
                // last loop step.
                Assert.Equal("Dishwashers", UnityEngine.Object.FindObjectOfType<Torrotec.Framework.Models.Profile.ProfileModel>().SelectedGroup?.DisplayName);

                Click("Logout");
                // Logout clears the group and organisation labels at once, before the scenes
                // unload.
                Assert.Equal(("", ""), (Find<LocalizedTextMeshPro>("Group").text, Find<LocalizedTextMeshPro>("Organisation").text));
                run.RunUntil(() => shows("Login") && !run.IsLoaded(run.Scenes.MainMenuScene) && !run.IsLoaded(shown));
                // Logging out removes the remembered credentials, so the next start shows the
                // login form.
                Assert.False(run.Container.Resolve<IGamePreferenceService>().GetGamePreferences().StringExists("cachedCredentials"));

                // Dana has a group now: the next login opens the main menu, and her session is sent.
                LogIn(run, "dana.wash@example.com", "clean4");
                run.RunUntil(() => shows("Help"));
                // The profile scene is skipped because the user already has a group.
                Assert.False(run.IsLoaded(run.Scenes.ProfileScene));
                var session = run.Container.Resolve<IPlayerSessionService>().ActiveSession;
                run.RunUntil(() => run.Server.Sessions.ContainsKey(session.Id.ToString()));

                Click("Help");
                run.RunUntil(() => shows("Return"));
                Click("Return");
                run.RunUntil(() => !run.IsLoaded(run.Scenes.HelpScene) && shows("Help"));
                // Returning from help must not leave a second main menu controller behind.
                Assert.Single(UnityEngine.Object.FindObjectsOfType<Torrotec.Framework.Controllers.MainMenu.MainMenuController>());

                // The menu background fades its second image in over the first, with another sprite.
                var two = Find<Image>("Two");
                // The first wait sees the second image partly faded in; the next sees it fully
                // opaque.
                run.RunUntil(() => two.color.a > 0 && two.color.a < 1, 300);
                run.RunUntil(() => two.color.a >= 1, 200);
                Assert.NotEqual(Find<Image>("One").sprite, two.sprite);
            }
        }

        // In a form, Down moves from a button to a dropdown, then steps the dropdown's value and leaves the focus on it.
        [Fact]
        public void ArrowKeysStepTheSelectedDropdownOfAForm()
        {
            // No GameRun here: the form and its event system are built directly on the engine.
            Engine.Reset();
            new GameObject("EventSystem").AddComponent<EventSystem>();
            var form = new GameObject("Form").AddComponent<InputForm>();
            // Three controls stacked by height: a button at the top and two dropdowns below it,
            // each with options a, b and c.
            var controls = new[] { 40f, 0f, -40f }.Select(y =>
            {
                var control = y > 0 ? (Selectable)new GameObject("Button").AddComponent<Button>() : new GameObject("Dropdown").AddComponent<Dropdown>();
                control.transform.SetParent(form.transform);
                control.transform.position = new Vector3(0, y, 0);
                (control as Dropdown)?.options.AddRange(new[] { new Dropdown.OptionData("a"), new Dropdown.OptionData("b"), new Dropdown.OptionData("c") });
                return control;
            }).ToArray();
            controls[0].Select();
            // The first Down moves the selection from the button to the nearer dropdown. The
            // second, with that dropdown selected, steps its value from 0 to 1 instead of moving
            // on, so the lower dropdown stays at 0.
            for (var i = 0; i < 2; i++)
            {
                Input.Press(KeyCode.DownArrow);
                Engine.Step();
            }
            Engine.Step();

            Assert.Equal((1, 0, controls[1].gameObject), (((Dropdown)controls[1]).value, ((Dropdown)controls[2]).value, EventSystem.current.currentSelectedGameObject));
        }

        private static GameRun Start(string folder = null)
        {
            // Build registers the screen scenes on this run before any caller waits on them.
            var run = new GameRun(folder);
            Build(run);
            return run;
        }

        /// <summary>
        /// async void so the loop can be started and left running. Every request gets the same
        /// status and UTF-8 body.
        /// </summary>
        private static async void Answer(HttpListener listener, int status, string body)
        {
            try
            {
                while (true)
                {
                    var context = await listener.GetContextAsync();
                    context.Response.StatusCode = status;
                    context.Response.Close(Encoding.UTF8.GetBytes(body), false);
                }
            }
            catch (ObjectDisposedException)
            {
            }
        }
    }
}
