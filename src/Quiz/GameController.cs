/*
 * Runs one round of the quiz. The constructor registers the console command classes, starts the
 * mission when one is loaded, and loads and shuffles the questions. The UI then drives play
 * through NextQuestion, the timer methods and EndScenario. Correctness builds up in amountCorrect,
 * and the current question is whichever one currentQuestionIndex points at, so NextQuestion must
 * be called once per answered question. Listeners learn of changes only through the events, each
 * raised only when subscribed. EndScenario decides pass or fail and stores the mission result that
 * EndGame later reports before going back to the menus.
 */
namespace Quiz
{
    using GlobalGameScripts;
    using Torrotec.Framework;
    using Torrotec.Framework.Console;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using UnityEngine;
    using Zenject;

    public class GameController : IGlobalGameController
    {
        private IMissionService missionService;
        private IObjectiveService objectiveService;
        private SceneControl sceneControl;
        private MissionResult missionResult;
        private ISaveDataService saveDataService;
        private CommandService commandService;
        private GlobalGameCommand globalGameCommand;
        private GameCommand gameCommand;
        private GameFeedback.FeedbackSounds feedbackSounds;

        private int score;
        private List<Question> questions;
        private int currentQuestionIndex;
        /// <summary>
        /// Sum of the correctness factors of all graded questions, so partly correct answers count
        /// fractionally. It feeds CurrentScore and the pass rule in EndScenario.
        /// </summary>
        private float amountCorrect;

        public GameController(IConfigurationService configurationService, ISaveDataService saveDataService, IObjectiveService objectiveService, SceneControl sceneControl, ZenjectSceneLoader sceneLoader, CommandService commandService, GlobalGameCommand globalGameCommand, GameCommand gameCommand, IMissionService missionService, QuestionDataPersistence questionDataPersistence, GameFeedback.FeedbackSounds feedbackSounds)
        {
            globalGameCommand.GlobalGameController = this;
            gameCommand.QuestionDataPersistence = questionDataPersistence;

            commandService.AddCommandClass(globalGameCommand);
            commandService.AddCommandClass(gameCommand);
            this.objectiveService = objectiveService;
            this.missionService = missionService;
            this.sceneControl = sceneControl;
            this.saveDataService = saveDataService;
            this.commandService = commandService;
            this.globalGameCommand = globalGameCommand;
            this.gameCommand = gameCommand;
            this.feedbackSounds = feedbackSounds;

            Difficulty = 0;
            if (missionService.LoadedMission != null)
            {
                missionService.StartMission();
                objectiveService.StartObjective(missionService.LoadedMission, 1);
                // The last character of the mission name is the level digit, shifted to start at
                // zero: a name ending in 3.4 gives 4 - 1 = 3.
                Difficulty = int.Parse(missionService.LoadedMission.Name.Substring(missionService.LoadedMission.Name.Length -1, 1)) - 1;
                GlobalGameController.SetCategoryInSaveData(saveDataService, missionService);
            }
            sceneLoader.LoadSceneAdditive("GameFeedback", LoadSceneContainerMode.Child);
            ChangeGlobalGameState(GlobalGameState.Countdown);

            // Ordering by a fresh Guid for each element shuffles the questions, so each round gets
            // a new order.
            questions = questionDataPersistence.GetQuestions().OrderBy(a => Guid.NewGuid()).ToList();
            // The clock stays stopped until ShowNextQuestion sets the first question's own time
            // and restarts it.
            SetGameTime(1.0f);
            TimeStopped = true;

            currentQuestionIndex = 0;
            amountCorrect = 0;
        }

        public event Action GlobalGameStateEvent;

        public event Action<bool> EndScenarioEvent;

        public event Action PenaltyEvent;

        public event Action backgroundEvent;

        public event Action<string, Color> ShowTextFeedbackEvent;

        public event Action<float> NextQuestionEvent;

        public event Action TimesUpEvent;

        public GlobalGameState GlobalGameState { get; private set; }
        public int Difficulty { get; private set; }
        public float RemainingTime { get; private set; }
        public float StartTime { get; private set; }
        public bool TimeStopped { get; private set; }
        public Sprite BackgroundImage { get; private set; }

        /// <summary>
        /// Scales to 1000 points for a perfect round: with 10 questions and amountCorrect 7.5, the
        /// score is 100 * 7.5 = 750, truncated to an int.
        /// </summary>
        public int CurrentScore { get { return (int)((1000.0f / questions.Count) * amountCorrect); } }

        public int AmountQuestions { get { return questions.Count; } }

        public int CurrentQuestionIndex { get { return currentQuestionIndex; } }

        /// <summary>
        /// Returns null once every question has been answered, which QuestionController treats as
        /// the end of the round.
        /// </summary>
        public Question CurrentQuestion
        {
            get
            {
                if (currentQuestionIndex >= questions.Count)
                {
                    return null;
                }
                return questions[currentQuestionIndex];
            }
        }

        /// <summary>
        /// Records the grade of the current question and advances the index. The index moves before
        /// NextQuestionEvent fires, so listeners find the graded question at CurrentQuestionIndex -
        /// 1. Only a factor of exactly 1 plays the positive sound; any other value plays the
        /// negative one and also raises PenaltyEvent.
        /// </summary>
        public void NextQuestion(float factorCorrect)
        {
            amountCorrect += factorCorrect;
            // With the clock stopped, SubtractRemainingTime no longer raises TimesUpEvent while
            // the next question is pending.
            TimeStopped = true;
            currentQuestionIndex++;
            feedbackSounds.PlaySound(factorCorrect == 1 ? feedbackSounds.Positive : feedbackSounds.Negative);
            if(PenaltyEvent != null && factorCorrect != 1)
            {
                PenaltyEvent();
            }
            if (NextQuestionEvent != null)
            {
                NextQuestionEvent(factorCorrect);
            }
        }

        public void AddTime(float amount)
        {
            // The result is never above StartTime.
            RemainingTime = RemainingTime + amount <= StartTime ?
                RemainingTime + amount : StartTime;
        }

        public void ChangeGlobalGameState(GlobalGameState gameState)
        {
            GlobalGameState = gameState;
            if (GlobalGameStateEvent != null)
            {
                GlobalGameStateEvent();
            }
        }

        /// <summary>
        /// Does nothing without a loaded mission. Otherwise it reports the result that EndScenario
        /// set, then loads the menu background and queues the menu scenes for when that load
        /// completes.
        /// </summary>
        public void EndGame()
        {
            if (missionService.LoadedMission == null)
            {
                return;
            }
            objectiveService.EndObjective(missionResult);
            missionService.EndMission(missionResult);

            sceneControl.Loader.EnqueueSceneForLoading(sceneControl.Scenes.MenuBackgroundScene);
            sceneControl.Loader.Start();
            sceneControl.Loader.OnOperationComplete += LoadMissionSelection;
        }

        /// <summary>
        /// Unsubscribes itself first, so it runs once per EndGame. It then queues the main menu and
        /// mission selection scenes, unloads the feedback scene and the mission's main scene, and
        /// starts loading through the loading scene.
        /// </summary>
        private void LoadMissionSelection(object sender, EventArgs e)
        {
            sceneControl.Loader.OnOperationComplete -= LoadMissionSelection;
            sceneControl.Loader.EnqueueSceneForLoading(sceneControl.Scenes.MainMenuScene);
            sceneControl.Loader.EnqueueSceneForLoading(sceneControl.Scenes.MissionSelectionScene);
            sceneControl.Loader.EnqueueSceneForUnloading("GameFeedback");
            sceneControl.Loader.EnqueueSceneForUnloading(missionService.PreviousMission.MainSceneName);
            sceneControl.Loader.Start(sceneControl.Scenes.LoadingScene, 1.0f);
        }

        public void EndScenario(bool correctly)
        {
            // A scenario ends once: a later call (the last question's transition ending after the
            // console ended the scenario) is ignored.
            if (GlobalGameState > GlobalGameState.Game) return;

            // The passed flag is overwritten here. The round passes when the correctness sum
            // reaches 60% of the question count: on 10 questions, 5 full and 2 half answers give 6
            // >= 6.
            correctly = amountCorrect >= questions.Count * .6f;
            feedbackSounds.PlaySound(correctly ? feedbackSounds.GameOverPositive : feedbackSounds.GameOverNegative);
            if (missionService.LoadedMission != null)
            {
                saveDataService.CurrentObjectiveScore = CurrentScore;
            }

            if (correctly)
            {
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

            commandService.RemoveCommandClass(globalGameCommand);
            commandService.RemoveCommandClass(gameCommand);
        }

        /// <summary>
        /// Subtracts the time, clamped at zero, and raises PenaltyEvent even when no time was left.
        /// </summary>
        public void Penalty(float time)
        {
            RemainingTime = RemainingTime - time >= 0 ? RemainingTime - time : 0;
            if(PenaltyEvent != null)
            {
                PenaltyEvent();
            }
        }

        public void SetBackground(Sprite image)
        {
            BackgroundImage = image;
            if(backgroundEvent != null)
            {
                backgroundEvent();
            }
        }

        public void SetDifficulty(int difficulty)
        {
            Difficulty = difficulty;
        }

        /// <summary>
        /// Sets both values, so the new time also becomes the ceiling that AddTime keeps.
        /// </summary>
        public void SetGameTime(float time)
        {
            RemainingTime = time;
            StartTime = time;
        }

        /// <summary>
        /// Counts down by the frame time unless the clock is stopped, clamped at zero. TimesUpEvent
        /// fires on every call while the time is zero and the clock runs, so a listener must stop
        /// the clock, as NextQuestion does.
        /// </summary>
        public void SubtractRemainingTime()
        {
            if (TimeStopped)
            {
                return;
            }
            RemainingTime = RemainingTime - Time.deltaTime >= 0 ?
                RemainingTime - Time.deltaTime : 0;
            if (RemainingTime <= 0 && TimesUpEvent != null)
            {
                TimesUpEvent();
            }
        }

        public void ToggleTime()
        {
            TimeStopped = !TimeStopped;
        }

        public void StopTime(bool stop)
        {
            TimeStopped = stop;
        }

        /// <summary>
        /// Clears TimeStopped, so the clock runs again; this matches StopTime(false).
        /// </summary>
        public void StopTime()
        {
            TimeStopped = false;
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
