/*
 * Runs a HACCP ordering quiz in which seven step keys must be picked in order. Each pick is
 * offered as a pair: the correct key and a random other step's key. A wrong pick fails the
 * scenario and the seventh right pick completes it. Other right picks play the positive sound and
 * draw a new pair. The console command is registered on creation and removed when the scenario
 * ends.
 */
using System;
using GlobalGameScripts;
using Torrotec.Framework.Console;
using UnityEngine;
using Zenject;

namespace HACCPExplain
{
    public class GameController
    {
        public string TopTranslationKey { get; private set; }

        public string DownTranslationKey { get; private set; }

        public int CurrentStep { get; private set; }

        private string[] translationsKeys;

        private IGlobalGameController globalGameController;
        private GameFeedback.FeedbackSounds feedbackSounds;

        public GameController(IGlobalGameController globalGameController, CommandService commandService, GameCommand gameCommand, GameFeedback.FeedbackSounds feedbackSounds)
        {
            commandService.AddCommandClass(gameCommand);
            // Removed on either outcome; the result the event passes is ignored.
            globalGameController.EndScenarioEvent += correctly => commandService.RemoveCommandClass(gameCommand);
            this.globalGameController = globalGameController;
            this.feedbackSounds = feedbackSounds;
            Start();
        }

        private void Start()
        {
            CurrentStep = 0;
            translationsKeys = new string[]
            {
                "TapGame.HACCPExplain.StepOne",
                "TapGame.HACCPExplain.StepTwo",
                "TapGame.HACCPExplain.StepThree",
                "TapGame.HACCPExplain.StepFour",
                "TapGame.HACCPExplain.StepFive",
                "TapGame.HACCPExplain.StepSix",
                "TapGame.HACCPExplain.StepSeven"
            };
            SetKeys();
        }



        public void CheckIfCorrect(string key)
        {
            // A click after the scenario ended (the seventh right pick, or a wrong one) is ignored.
            if (globalGameController.GlobalGameState > GlobalGameState.Game) return;
            if (translationsKeys[CurrentStep] != key)
            {
                globalGameController.EndScenario(false);
            }
            else
            {
                CurrentStep++;
                // After the seventh pick CurrentStep is 7, one past the array, so SetKeys must not
                // run; the last pick plays only the game-over sound.
                if (CurrentStep == translationsKeys.Length)
                {
                    globalGameController.EndScenario(true);
                }
                else
                {
                    feedbackSounds.PlaySound(feedbackSounds.Positive);
                    SetKeys();
                }
            }
        }

        private void SetKeys()
        {
            bool isTop = UnityEngine.Random.value <= 0.5;

            string otherKey = translationsKeys[CurrentStep];

            // Redraws until the distractor differs from the answer, which needs at least two
            // distinct keys. The int form of Random.Range excludes its upper bound, so the index
            // runs from 0 to 6.
            while (otherKey == translationsKeys[CurrentStep])
            {
                otherKey = translationsKeys[UnityEngine.Random.Range(0, translationsKeys.Length)];
            }

            TopTranslationKey = isTop ? translationsKeys[CurrentStep] : otherKey;
            DownTranslationKey = !isTop ? translationsKeys[CurrentStep] : otherKey;
        }
    }
}
