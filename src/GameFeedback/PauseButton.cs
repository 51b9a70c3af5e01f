using System;
using GlobalGameScripts;
using Torrotec.Framework;
using Torrotec.Framework.Console;
using Torrotec.Framework.Controllers;
using UnityEngine;
using Zenject;

namespace GameFeedback
{
    /// <summary>
    /// The in-game pause button: stops the game clock and opens the pause menu over the game.
    /// </summary>
    public class PauseButton : MonoBehaviour
    {
        [Inject]
        private IGlobalGameController globalGameController;

        [Inject]
        private SceneControl sceneControl;

        [Inject]
        private CommandService commandService;

        [Inject]
        private GlobalGameCommand globalGameCommand;

        // The game's own GameCommand, which its installer also binds as an ICommandClass.
        [Inject]
        private ICommandClass gameCommand;

        public void ClickOnPause()
        {
            // A clock that was already stopped stays stopped after Continue.
            var clockWasRunning = !globalGameController.TimeStopped;
            if (clockWasRunning)
            {
                globalGameController.ToggleTime();
            }

            // The menu clears its handlers after each choice, so they are added for each pause.
            GameMenuController.OnContinueMission += (sender, e) =>
            {
                if (clockWasRunning)
                {
                    globalGameController.ToggleTime();
                }
            };
            GameMenuController.OnRestartMission += RemoveCommands;
            GameMenuController.OnEndMission += RemoveCommands;

            sceneControl.Loader.EnqueueSceneForLoading(sceneControl.Scenes.GameMenuScene);
            sceneControl.Loader.Start();
        }

        private void RemoveCommands(object sender, EventArgs e)
        {
            // The game's scene is left, so its console commands go, as at the end of a scenario.
            commandService.RemoveCommandClass(globalGameCommand);
            commandService.RemoveCommandClass(gameCommand);
        }
    }
}
