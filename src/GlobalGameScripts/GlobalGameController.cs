/*
 * Holds the state of one scenario as a single shared instance. Its constructor starts the loaded
 * mission, reads the difficulty from the mission name, registers the console commands, loads the
 * GameFeedback scene as a child container, enters Countdown and sets the time limit. During Game,
 * TimeBalk calls SubtractRemainingTime each frame. Running out of time, or a mini-game's own call,
 * triggers EndScenario, which records the score and result and moves to Score or Failed. EndGame
 * later hands the stored result to the mission services and loads the menu scenes.
 */
using System;
using Torrotec.Framework;
using Torrotec.Framework.Console;
using UnityEngine;
using Zenject;

namespace GlobalGameScripts
{
    public class GlobalGameController : IGlobalGameController
    {

        private IMissionService missionService;
        private IObjectiveService objectiveService;
        private SceneControl sceneControl;
        private MissionResult missionResult;
        private ISaveDataService saveDataService;
        private IConfigurationService configurationService;
        private CommandService commandService;
        private GlobalGameCommand globalGameCommand;
        private GameFeedback.FeedbackSounds feedbackSounds;

        public event Action GlobalGameStateEvent;

        public event Action<bool> EndScenarioEvent;

        public event Action PenaltyEvent;

        public event Action backgroundEvent;

        public event Action<string, Color> ShowTextFeedbackEvent;


        public GlobalGameState GlobalGameState { get; private set; }

        /// <summary>
        /// Zero-based here: the mission name's last digit minus one, so config keys use Difficulty
        /// + 1.
        /// </summary>
        public int Difficulty { get; private set; }

        public float RemainingTime { get; private set; }

        public float StartTime { get; private set; }

        public bool TimeStopped { get; private set; }

        public Sprite BackgroundImage { get; private set; }

        /// <summary>
        /// The share of time left, scaled to the range 0 to 1000 and truncated: 7.5 seconds left of
        /// 10 gives 750.
        /// </summary>
        public int CurrentScore => (int)(this.RemainingTime / this.StartTime * 1000);

        /// <summary>
        /// Maps the loaded mission's icon path to a category name by the first color word it
        /// contains, checked in the order below. A path that holds both Green and Red stores
        /// Infection protection. LoadedMission must be non-null; the constructor calls this only
        /// when a mission is loaded.
        /// </summary>
        public static void SetCategoryInSaveData(ISaveDataService saveDataService, IMissionService missionService)
        {
            saveDataService.DefineString("Category", SessionType.MissionSession);
            if (missionService.LoadedMission.IconPath.Contains("Green"))
            {
                saveDataService.SetString("Category", "Infection protection", SessionType.MissionSession);
            }
            else if (missionService.LoadedMission.IconPath.Contains("Orange"))
            {
                saveDataService.SetString("Category", "Personal hygiene", SessionType.MissionSession);
            }
            else if (missionService.LoadedMission.IconPath.Contains("Blue"))
            {
                saveDataService.SetString("Category", "Company hygiene", SessionType.MissionSession);
            }
            else if (missionService.LoadedMission.IconPath.Contains("Purple"))
            {
                saveDataService.SetString("Category", "Product hygiene", SessionType.MissionSession);
            }
            else if (missionService.LoadedMission.IconPath.Contains("Yellow"))
            {
                saveDataService.SetString("Category", "Allergens", SessionType.MissionSession);
            }
            else if (missionService.LoadedMission.IconPath.Contains("Red"))
            {
                saveDataService.SetString("Category", "HACCP", SessionType.MissionSession);
            }
            else
            {
                saveDataService.SetString("Category", "Unknown", SessionType.MissionSession);
            }
        }


        public GlobalGameController(
            IConfigurationService configurationService,
            ISaveDataService saveDataService,
            IObjectiveService objectiveService,
            SceneControl sceneControl,
            ZenjectSceneLoader sceneLoader,
            CommandService commandService,
            GlobalGameCommand globalGameCommand,
            IMissionService missionService,
            GameFeedback.FeedbackSounds feedbackSounds)
        {
            this.objectiveService = objectiveService;
            this.missionService = missionService;
            this.sceneControl = sceneControl;
            this.saveDataService = saveDataService;
            this.commandService = commandService;
            this.globalGameCommand = globalGameCommand;
            this.configurationService = configurationService;
            this.feedbackSounds = feedbackSounds;
            // Default used when no mission is loaded; SetGameTime then reads Time.Difficulty.4.
            Difficulty = 3;

            if (missionService.LoadedMission != null)
            {
                missionService.StartMission();
                objectiveService.StartObjective(missionService.LoadedMission, 1);
                // The name must end in a digit, or int.Parse throws; a name ending in 3 gives
                // Difficulty 2.
                Difficulty = int.Parse(missionService.LoadedMission.Name.Substring(missionService.LoadedMission.Name.Length - 1, 1)) - 1;
                SetCategoryInSaveData(saveDataService, missionService);
            }

            // The command object gets its controller here rather than by injection, so this wiring
            // must happen before the object is registered.
            globalGameCommand.GlobalGameController = this;
            commandService.AddCommandClass(globalGameCommand);
            // The feedback UI scene loads as a child container, so its components can inject this
            // controller and the shared feedback sounds.
            sceneLoader.LoadSceneAdditive("GameFeedback", LoadSceneContainerMode.Child);
            // Difficulty is set above, before SetGameTime, which uses it to pick the time limit.
            ChangeGlobalGameState(GlobalGameState.Countdown);
            SetGameTime();
        }

        public void EndGame()
        {
            // Without a loaded mission nothing is reported and no scene changes.
            if (missionService.LoadedMission == null) return;

            // This hands on the missionResult that EndScenario stored.
            objectiveService.EndObjective(missionResult);
            missionService.EndMission(missionResult);
            sceneControl.Loader.EnqueueSceneForLoading(sceneControl.Scenes.MenuBackgroundScene);
            sceneControl.Loader.Start();
            sceneControl.Loader.OnOperationComplete += LoadMissionSelection;
        }

        private void LoadMissionSelection(object sender, EventArgs e)
        {
            // Unsubscribes first so the handler runs only once, even though the same loader starts
            // the next batch.
            sceneControl.Loader.OnOperationComplete -= LoadMissionSelection;

            sceneControl.Loader.EnqueueSceneForLoading(sceneControl.Scenes.MainMenuScene);
            sceneControl.Loader.EnqueueSceneForLoading(sceneControl.Scenes.MissionSelectionScene);
            sceneControl.Loader.EnqueueSceneForUnloading("GameFeedback");
            sceneControl.Loader.EnqueueSceneForUnloading(missionService.PreviousMission.MainSceneName);
            sceneControl.Loader.Start(sceneControl.Scenes.LoadingScene, 1);
        }

        public void SetDifficulty(int difficulty)
        {
            Difficulty = difficulty;
        }

        public void ToggleTime()
        {
            TimeStopped = !TimeStopped;
        }

        public void Penalty(float time)
        {
            feedbackSounds.PlaySound(feedbackSounds.Negative);
            // Clamps at 0 without ending the scenario; unless time is stopped, the next
            // SubtractRemainingTime call sees 0 and runs EndScenario(false). A 3-second penalty
            // with 2 seconds left leaves 0.
            RemainingTime = RemainingTime - time >= 0 ? RemainingTime - time : 0;
            if (PenaltyEvent != null)
            {
                PenaltyEvent();
            }
        }

        public void EndScenario(bool correctly)
        {
            // A scenario ends once: a later call (a last item that also fails, input after the
            // end) is ignored.
            if (GlobalGameState > GlobalGameState.Game) return;

            feedbackSounds.PlaySound(correctly? feedbackSounds.GameOverPositive : feedbackSounds.GameOverNegative);
            commandService.RemoveCommandClass(globalGameCommand);

            if (missionService.LoadedMission != null)
            {
                // The score comes from the time left at this moment and is stored only when a
                // mission is loaded.
                saveDataService.CurrentObjectiveScore = CurrentScore;
            }

            if (correctly)
            {
                // The state changes before missionResult is set, so GlobalGameStateEvent listeners
                // still see the previous missionResult.
                ChangeGlobalGameState(GlobalGameState.Score);
                missionResult = MissionResult.Completed;
            }
            else
            {
                ChangeGlobalGameState(GlobalGameState.Failed);
                missionResult = MissionResult.Failed;
            }

            if (EndScenarioEvent != null)
            {
                EndScenarioEvent(correctly);
            }
        }

        public void SetBackground(Sprite image)
        {
            BackgroundImage = image;
            if (backgroundEvent != null)
            {
                backgroundEvent();
            }
        }

        private void SetGameTime()
        {
            string missionName = "TapGame.CleaningKitchen.1";
            if (missionService.LoadedMission != null)
            {
                missionName = missionService.LoadedMission.Name;
            }
            // Drops the last two characters, the dot and the difficulty digit, so the default name
            // becomes TapGame.CleaningKitchen.
            var config = configurationService.GetByName(missionName.Substring(0, missionName.Length - 2));
            var time = 10f;
            if (config != null)
            {
                // Difficulty 2 reads Time.Difficulty.3; if no config is found, the limit stays 10
                // seconds.
                time = config.GetValue<float>($"Time.Difficulty.{Difficulty + 1}");
            }
            SetGameTime(time);
        }

        public void SetGameTime(float time)
        {
            RemainingTime = time;
            StartTime = time;
        }

        public void AddTime(float amount)
        {
            // Never goes past StartTime: 9 seconds left of 10, plus 3, gives 10.
            RemainingTime = (RemainingTime + amount <= StartTime) ? RemainingTime + amount : StartTime;
        }

        public void SubtractRemainingTime()
        {
            if (TimeStopped)
            {
                return;
            }

            // Clamped so RemainingTime lands exactly on 0, which the equality check below needs.
            RemainingTime = RemainingTime - Time.deltaTime >= 0 ? RemainingTime - Time.deltaTime : 0;
            if (RemainingTime == 0)
            {
                // EndScenario moves the state out of Game, so TimeBalk stops calling this after
                // the first end.
                EndScenario(false);
            }

        }

        public void ChangeGlobalGameState(GlobalGameState gameState)
        {
            GlobalGameState = gameState;
            if (GlobalGameStateEvent != null)
            {
                GlobalGameStateEvent();
            }
        }

        public void ShowTextFeedback(string key, Color color)
        {
            if (ShowTextFeedbackEvent != null)
            {
                ShowTextFeedbackEvent(key, color);
            }
        }
    }
}
