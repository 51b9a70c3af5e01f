/*
 * Console commands for testing a scenario. Each one calls the controller and returns a message
 * built from the controller's state after the call. The controller's own constructor fills in the
 * controller field and registers this class, and EndScenario unregisters it.
 */
using Torrotec.Framework.Console;

namespace GlobalGameScripts
{
    public class GlobalGameCommand : ICommandClass
    {
        public IGlobalGameController GlobalGameController;

        [Command("Toggle time on/off")]
        public string ToggleTime()
        {
            GlobalGameController.ToggleTime();

            // Read after the toggle, so true means this call just stopped the clock.
            if (GlobalGameController.TimeStopped)
            {
                return $"Time is stopped at {GlobalGameController.RemainingTime:N2} seconds";
            }

            return $"Time restarted at {GlobalGameController.RemainingTime:N2} seconds";
        }

        [Command("End the scenario")]
        public string EndScenario(bool correctly)
        {
            GlobalGameController.EndScenario(correctly);
            return $"Scenario ended at {GlobalGameController.RemainingTime:N2} seconds";
        }

        [Command("Add time")]
        public string AddTime(float amount)
        {
            float originalRemainingTime = GlobalGameController.RemainingTime;
            GlobalGameController.AddTime(amount);

            // AddTime clamps at the start time, so the message shows what was actually added: 9
            // seconds left of 10, plus 3, reports 1.00.
            return $"Added {GlobalGameController.RemainingTime - originalRemainingTime:N2} seconds to the scanario";
        }

        [Command("Increase Starting time")]
        public string IncreaseStartingTime(float amount)
        {
            // Sets both the start time and the remaining time to amount.
            GlobalGameController.SetGameTime(amount);
            return $"Set starting time of the scneario to {GlobalGameController.StartTime:N2} seconds";
        }

        [Command("Set difficulty")]
        public string SetDifficulty(int difficulty)
        {
            if (GlobalGameController.GlobalGameState != GlobalGameState.Countdown)
            {
                return $"Difficulty can only be set during the countdown!";
            }
            var oldDifficulty = GlobalGameController.Difficulty;
            // Only Difficulty changes; the time limit chosen from it at construction stays the
            // same.
            GlobalGameController.SetDifficulty(difficulty);
            return $"Difficulty was {oldDifficulty}, is now {GlobalGameController.Difficulty}";
        }
    }
}
