using System;
using System.Collections.Generic;
using System.Linq;
using GameFeedback;
using GlobalGameScripts;
using TMPro;
using Torrotec.Framework;
using Torrotec.Framework.Controllers;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Zenject;

namespace Game.Tests.Games
{
    // A mini-game as the player meets it: booted, anna.cook logged in, the mission's scene (a scene
    // context with GlobalGameInstaller and what the test builds) loaded as mission selection does,
    // and the GameFeedback scene (countdown, clock, score or failed, info) built when it loads.
    public sealed class MissionScene : IDisposable
    {
        public readonly GameRun Run = new GameRun();
        public readonly List<string> Logs = new List<string>();
        public User User { get; private set; }
        public Mission Mission { get; private set; }

        // The GameFeedback scene's parts.
        public Button StartButton, InfoButton, PauseButton;
        public Slider Clock;
        public Image ClockBar;
        public GameObject[] Stars;
        public Transform Texts;
        public TextMeshProUGUI Score;
        private CountNumber number;
        private ScoreOrFailed[] results;
        private int builds;

        public MissionScene()
        {
            Application.logMessageReceived += Log;
            Run.RunUntil(() => Run.IsLoaded(Run.Scenes.LoginScene));
            Resolve<IAuthenticationService>().ServerAuthentication("anna.cook@example.com", "kitchen1").Then(u => User = u);
            Run.RunUntil(() => User != null);
            Resolve<IPlayerService>().Login(User, AuthenticationType.Remote);
            Engine.Scenes["GameFeedback"] = BuildFeedback;
        }

        public T Resolve<T>()
        {
            return Run.Container.Resolve<T>();
        }

        // The container of the mission's scene, and the running game in it.
        public DiContainer GameContainer
        {
            get { return SceneManager.GetSceneByName(Mission.MainSceneName).GetRootGameObjects().Select(g => g.GetComponent<SceneContext>()).First(c => c != null).Container; }
        }

        public IGlobalGameController Game
        {
            get { return GameContainer.Resolve<IGlobalGameController>(); }
        }

        // Loads the mission and its scene as mission selection does; build adds the game's installer
        // and objects to the scene. Returns once the GameFeedback scene shows the countdown.
        public void Start(string missionName, Action<SceneContext> build)
        {
            var missions = Resolve<IMissionService>();
            Mission = missions.GetMission(missionName);
            Engine.Scenes[Mission.MainSceneName] = () =>
            {
                var context = new GameObject("SceneContext").AddComponent<SceneContext>();
                context.Installers.Add(context.gameObject.AddComponent<GlobalGameInstaller>());
                build(context);
            };
            missions.LoadMission(Mission.Id);
            var built = builds;
            var loader = Resolve<SceneControl>().Loader;
            foreach (var menu in new[] { Run.Scenes.LoginScene, Run.Scenes.MissionSelectionScene, Run.Scenes.MainMenuScene }.Where(Run.IsLoaded))
            {
                loader.EnqueueSceneForUnloading(menu);
            }
            loader.EnqueueSceneForLoading(Mission.MainSceneName);
            loader.Start(Run.Scenes.LoadingScene, 1.5f);
            loader.OnOperationComplete += (s, e) =>
            {
                loader.EnqueueSceneForUnloading(Run.Scenes.MenuBackgroundScene);
                loader.Start();
            };
            Loaded(() => !Run.IsLoaded(Run.Scenes.MenuBackgroundScene) && builds > built);
        }

        // Runs frames (loads take real time) until the condition holds and the loader is idle, then
        // one more for the new objects' Start.
        public void Loaded(Func<bool> condition)
        {
            Run.RunUntil(() => condition() && Resolve<SceneControl>().Loader.State == SceneLoaderState.Idle);
            Player.Frame();
        }

        // The player taps start; the countdown's animation counts 3, 2, 1 and the game begins.
        public void Play()
        {
            Click(StartButton);
            for (var i = 0; i < 3; i++)
            {
                Seconds(1);
                number.DeductNumber();
            }
        }

        // Runs game frames of a quarter second.
        public void Seconds(float seconds)
        {
            for (var i = 0; i < seconds * 4; i++)
            {
                Engine.Step(0.25f);
            }
        }

        // After the score or failed animation, the player continues, then continues on the info
        // screen; returns once the menus are back.
        public void Continue()
        {
            var shown = results.Single(r => r.gameObject.activeInHierarchy);
            shown.StartAnimation();
            shown.AnimationEnded();
            Click(shown.GetComponentInChildren<Button>());
            Engine.Step();
            Click(InfoButton);
            Loaded(() => Run.IsLoaded(Run.Scenes.MissionSelectionScene));
        }

        // The player taps the game's pause button and the pause menu's scene loads over the game;
        // whileOpen runs, then one of the menu's buttons (Continue, Restart, End) is clicked; returns
        // once the loader is done (and, on Restart, the game is back).
        public void Pause(string button, Action whileOpen = null)
        {
            var built = builds;
            Engine.Scenes[Run.Scenes.GameMenuScene] = () =>
            {
                new GameObject("SceneContext").AddComponent<SceneContext>();
                var menu = new GameObject("GameMenu").AddComponent<GameMenuController>();
                Add<Button>("Continue", menu.transform).onClick.AddListener(menu.ContinueMission);
                Add<Button>("Restart", menu.transform).onClick.AddListener(menu.RestartMission);
                Add<Button>("End", menu.transform).onClick.AddListener(menu.EndMission);
            };
            Click(PauseButton);
            Loaded(() => Run.IsLoaded(Run.Scenes.GameMenuScene));
            whileOpen?.Invoke();
            Click(UnityEngine.Object.FindObjectOfType<GameMenuController>().transform.Find(button).GetComponent<Button>());
            Loaded(() => !Run.IsLoaded(Run.Scenes.GameMenuScene) && (button != "Restart" || builds > built));
        }

        // The results of the mission's sessions in this run, in the order they started.
        public MissionResult[] Results()
        {
            return Resolve<SessionContext>().MissionSessions.SelectWhere("WHERE MissionId == ?", Mission.Id).OrderBy(s => s.SerialNumber).Select(s => s.GetResult()).ToArray();
        }

        // The mission's results in this run, in order, and the player's high score for it.
        public void AssertStored(int highScore, params MissionResult[] results)
        {
            Assert.Equal(results, Results());
            Assert.Equal(highScore, Resolve<IScoreService>().PlayerHighScore(Mission, User).Score);
        }

        public static void Click(Button button)
        {
            button.OnPointerClick(new PointerEventData(EventSystem.current));
        }

        public static T Add<T>(string name, Transform parent, params (string field, object value)[] fields) where T : Component
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent, false);
            var component = go.AddComponent<T>();
            foreach (var (field, value) in fields)
            {
                Engine.Serialize(component, field, value);
            }
            return component;
        }

        private GlobalGameScripts.CanvasGroup Group(string name, Transform parent, GlobalGameState state)
        {
            return Add<GlobalGameScripts.CanvasGroup>(name, parent, ("visibleAtGameState", state), ("visibleAtStartGameState", true));
        }

        private void BuildFeedback()
        {
            builds++;
            new GameObject("SceneContext").AddComponent<SceneContext>();
            var root = Add<AudioSource>("Feedback", null).transform;
            root.gameObject.AddComponent<FeedbackSoundPlayer>();
            var gameMusic = Add<AudioSource>("GameMusic", root);
            var startMusic = Add<AudioSource>("StartMusic", root);
            var prefab = Engine.Prefab("FeedbackText", typeof(LocalizedTextMeshPro), typeof(FeedbackTextAnimation));
            Engine.Serialize(prefab.GetComponent<FeedbackTextAnimation>(), "text", prefab.GetComponent<LocalizedTextMeshPro>());
            Texts = Add<FeedbackText>("Texts", root, ("feedbackTextAnimation", prefab.GetComponent<FeedbackTextAnimation>())).transform;

            var countdown = Group("Countdown", root, GlobalGameState.Countdown).transform;
            Add<ExplanationAndTitle>("Title", countdown, ("title", Add<LocalizedTextMeshPro>("Name", countdown)), ("description", Add<LocalizedTextMeshPro>("Description", countdown)));
            number = Add<AudioSource>("Number", countdown).gameObject.AddComponent<CountNumber>();
            Engine.Serialize(number, "text", Add<TextMeshProUGUI>("Digit", number.transform));
            number.GetComponentInChildren<TextMeshProUGUI>().text = "3";
            number.gameObject.SetActive(false);
            StartButton = Add<Button>("Start", countdown);
            var count = countdown.gameObject.AddComponent<CountDown>();
            StartButton.onClick.AddListener(count.StartCountDown);
            foreach (var (field, value) in new (string, object)[] { ("countNumber", number), ("backgroundGame", gameMusic), ("backgroundStart", startMusic),
                ("StartGame", StartButton.gameObject), ("animExplanationAndTitle", countdown.gameObject.AddComponent<Animator>()) })
            {
                Engine.Serialize(count, field, value);
            }

            var clock = Group("Clock", root, GlobalGameState.Game).transform;
            Clock = Add<Slider>("Slider", clock);
            ClockBar = Add<Image>("Bar", clock);
            Add<TimeBalk>("TimeBalk", clock, ("slider", Clock), ("timeBar", ClockBar));
            PauseButton = Add<Button>("Pause", clock);
            PauseButton.onClick.AddListener(PauseButton.gameObject.AddComponent<PauseButton>().ClickOnPause);

            results = new[] { GlobalGameState.Score, GlobalGameState.Failed }.Select(state =>
            {
                var result = Group(state.ToString(), root, state).gameObject.AddComponent<ScoreOrFailed>();
                var next = Add<Button>("Next", result.transform);
                next.gameObject.SetActive(false);
                next.onClick.AddListener(result.Continue);
                Engine.Serialize(result, "cont", next.gameObject);
                Engine.Serialize(result, "backgroundGame", gameMusic);
                return Engine.Serialize(result, "backgroundStart", startMusic);
            }).ToArray();
            var score = results[0].transform;
            Score = Add<TextMeshProUGUI>("Points", score);
            Engine.Serialize(score.gameObject.AddComponent<GameFeedback.Score>(), "score", Score);
            Stars = new[] { "One", "Two", "Three" }.Select(n => new GameObject(n)).ToArray();
            Array.ForEach(Stars, s => s.transform.SetParent(score, false));
            Add<ShowStar>("Stars", root, ("starOne", Stars[0]), ("starTwo", Stars[1]), ("starThree", Stars[2]));

            var info = Group("Info", root, GlobalGameState.Info);
            InfoButton = Add<Button>("Continue", info.transform);
            InfoButton.onClick.AddListener(info.gameObject.AddComponent<Info>().ClickOnContinue);
        }

        private void Log(string message, string stackTrace, LogType type)
        {
            Logs.Add(type + ": " + message);
        }

        public void Dispose()
        {
            Application.logMessageReceived -= Log;
            Run.Dispose();
        }
    }
}
