/*
 * Adds this scenario's console commands when it is constructed and removes them once the scenario
 * ends, on either outcome.
 */
using GlobalGameScripts;
using Torrotec.Framework.Console;
using UnityEngine;

namespace CleaningKitchen
{
    public class GameController
    {
        public GameController(IGlobalGameController globalGameController, CommandService commandService, GameCommand gameCommand)
        {
            commandService.AddCommandClass(gameCommand);
            globalGameController.EndScenarioEvent += correctly => commandService.RemoveCommandClass(gameCommand);
        }
    }
}
