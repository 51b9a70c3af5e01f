/*
 * Builds the login, profile, main menu, help and menu background scenes in code and registers each
 * one in Engine.Scenes under the run's scene name. Each scene is therefore built only when the
 * game loads it. Every builder creates a SceneContext, adds the scene's installer when it has one,
 * then adds views and controllers whose serialized fields are set by name. Find, Click and LogIn
 * act for the player: they look objects up by name and use them as input would.
 */
using System;
using System.Collections.Generic;
using AutoFill;
using TMPro;
using TMPro.UI;
using Torrotec.Framework;
using Torrotec.Framework.Controllers;
using Torrotec.Framework.Controllers.Instructions;
using Torrotec.Framework.Controllers.Login;
using Torrotec.Framework.Controllers.MainMenu;
using Torrotec.Framework.Controllers.Profile;
using Torrotec.Framework.Utilities;
using Torrotec.Framework.Models.Profile;
using Torrotec.Framework.Views;
using Torrotec.Framework.Views.Login;
using Torrotec.Framework.Views.MainMenu;
using Torrotec.Framework.Views.Profile;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Zenject;

namespace Game.Tests.Login
{
    // The framework's screens as their scenes hold them (built when the scene loads), and a player's input on them.
    internal static class Screens
    {
        public static void Build(GameRun run)
        {
            // Only the login and profile scenes get an installer; the other scenes pass null.
            Scene(run.Scenes.LoginScene, typeof(LoginInstaller), () =>
            {
                // The form around the fields: Enter submits it through its login button.
                var form = Add<InputForm>("Form");
                // Click builds its event data from EventSystem.current, so the scene needs an
                // EventSystem.
                new GameObject("EventSystem").AddComponent<EventSystem>();
                var email = Add<TMP_InputField>("Email");
                var password = Add<TMP_InputField>("Password");
                email.transform.SetParent(form.transform);
                password.transform.SetParent(form.transform);
                // Password content type is the state the eye view starts from and toggles.
                password.contentType = TMP_InputField.ContentType.Password;
                Add<LoginController>();
                Add<EmailView>(null, ("email", email));
                Add<PasswordView>(null, ("password", password));
                // Two separate sprites let the view's visible and hidden states be told apart.
                Button("Eye").onClick.AddListener(Add<ShowPasswordView>(null, ("inputField", password), ("image", Add<Image>()), ("visibleSprite", new Sprite()), ("invisibleSprite", new Sprite())).OnClickEye);
                Add<ErrorView>(null, ("textField", Add<LocalizedTextMeshPro>("Error")));
                Add<SuccesView>(null, ("textField", Add<LocalizedTextMeshPro>("Success")), ("button", new GameObject()));
                var login = Button("Login");
                login.onClick.AddListener(Add<LoginButtonView>(null, ("loading", new GameObject()), ("button", login.gameObject)).OnClickLogin);
                // Serialize returns the component, so both fields are set in one chain: the email
                // field is selected first, and Enter submits through the login button.
                Engine.Serialize(Engine.Serialize(form, "initialySelected", email), "submitButton", login);
                Add<OnepasswordController>(null, ("autofillButton", Button("Autofill")));
            });
            Scene(run.Scenes.ProfileScene, typeof(ProfileInstaller), () =>
            {
                Add<ProfileController>(null, ("welcomeUserView", Add<WelcomeUserView>(null, ("label", Text("Welcome", "Profile.Welcome")))),
                    ("gameIconView", Add<GameIconView>(null, ("image", Add<LocalizedImage>()))));
                Add<OrganisationSelectionView>(null, ("dropdown", Dropdown("Organisations")));
                Add<GroupSelectionView>(null, ("dropdown", Dropdown("Groups")));
                var next = Button("Continue");
                next.onClick.AddListener(Add<ContinueButtonView>(null, ("button", next)).OnClick);
            });
            Scene(run.Scenes.MainMenuScene, null, () =>
            {
                // The button order matches the clicks array below, so b[i] is wired to clicks[i].
                // Changing one list without the other sends a click to the wrong handler.
                var b = Array.ConvertAll(new[] { "Profile", "Missions", "Settings", "Help", "Logout" }, Button);
                var menu = Add<MainMenuController>(null, ("profileInfo", new GameObject()), ("profile", b[0].gameObject), ("missionSelection", b[1].gameObject),
                    ("settings", b[2].gameObject), ("help", b[3].gameObject), ("logout", b[4].gameObject), ("selectedOverlay", new GameObject()));
                var clicks = new UnityEngine.Events.UnityAction[] { menu.OnClickProfile, menu.OnClickSelectMission, menu.OnClickSettings, menu.OnClickHelp, menu.OnClickLogout };
                for (var i = 0; i < b.Length; i++)
                {
                    b[i].onClick.AddListener(clicks[i]);
                }
                Add<DisplayNameView>(null, ("username", Add<TextMeshProUGUI>("Name")));
                Add<GroupView>(null, ("label", Text("Group", "MainMenu.Group")));
                Add<OrganisationView>(null, ("label", Text("Organisation", "MainMenu.Organisation")));
                Add<AuthorisationController>();
            });
            Scene(run.Scenes.HelpScene, null, () => Button("Return").onClick.AddListener(Add<InstructionsController>().OnClickReturn));
            // The background switcher gets two image slots named One and Two, three sprites and
            // 1.2 seconds per image.
            Scene(run.Scenes.MenuBackgroundScene, null, () => Add<BackgroundSwitcherController>(null, ("imageSwapOne", Add<Image>("One")), ("imageSwapTwo", Add<Image>("Two")),
                ("backgroundList", new List<Sprite> { new Sprite(), new Sprite(), new Sprite() }), ("timePerImage", 1.2f)));
        }

        public static T Find<T>(string name) where T : Component
        {
            // Returns null when no active object has that name, which lets tests poll for a screen
            // while it loads.
            return GameObject.Find(name)?.GetComponent<T>();
        }

        public static void Click(string button)
        {
            // Calls the button's pointer handler directly instead of routing a real pointer
            // through the event system.
            Find<Button>(button).OnPointerClick(new PointerEventData(EventSystem.current));
        }

        // Types into the login fields and presses Enter, which submits the form.
        public static void LogIn(GameRun run, string email, string password)
        {
            // Waits for the login scene so the fields exist before they are filled.
            run.RunUntil(() => Find<Button>("Login") != null);
            Find<TMP_InputField>("Email").text = email;
            Find<TMP_InputField>("Password").text = password;
            // The form turns Return into a click on its login button.
            Input.Press(KeyCode.Return);
        }

        private static void Scene(string name, Type installer, Action build)
        {
            // Stored as a factory, so every load of the scene builds fresh objects.
            Engine.Scenes[name] = () =>
            {
                var context = new GameObject("SceneContext").AddComponent<SceneContext>();
                if (installer != null)
                {
                    context.Installers.Add((MonoInstaller)context.gameObject.AddComponent(installer));
                }
                build();
            };
        }

        private static T Add<T>(string name = null, params (string, object)[] fields) where T : Component
        {
            // Passes null as the second argument. fields are pairs of a serialized field name and
            // the value to set.
            return Game.Tests.Games.MissionScene.Add<T>(name, null, fields);
        }

        private static Button Button(string name)
        {
            return Add<Button>(name);
        }

        private static LocalizedTextMeshPro Text(string name, string key)
        {
            return Add<LocalizedTextMeshPro>(name, ("TranslationKey", key));
        }

        private static TextMeshProDropdown Dropdown(string name)
        {
            var dropdown = Add<TextMeshProDropdown>(name);
            // The caption text is needed because the selection views write their prompt into it.
            dropdown.captionText = Add<TextMeshProUGUI>();
            return dropdown;
        }
    }
}
