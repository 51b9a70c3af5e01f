/*
 * Adds the console command class to the command service when constructed and removes it when the
 * scenario ends, so the command exists only for the scenario. The state-event handler is empty.
 */
namespace PreventCrossContamination
{
    using UnityEngine;
    using UnityEngine.UI;
    using GlobalGameScripts;
    using Torrotec.Framework.Console;

    public class GameController
    {
        private IGlobalGameController globalGameController;

        public GameController(GlobalGameScripts.IGlobalGameController globalGameController, CommandService commandService, GameCommand gameCommand)
        {
            commandService.AddCommandClass(gameCommand);
            // The ending's bool result is ignored; removal happens on success and failure alike.
            globalGameController.EndScenarioEvent += correctly => commandService.RemoveCommandClass(gameCommand);
            this.globalGameController = globalGameController;
            globalGameController.GlobalGameStateEvent += GlobalGameController_GlobalGameStateEvent;
        }

        private void GlobalGameController_GlobalGameStateEvent()
        {
        }
    }
}
