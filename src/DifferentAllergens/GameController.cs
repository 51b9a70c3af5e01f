using UnityEngine;
using GlobalGameScripts;
using Torrotec.Framework.Console;

namespace DifferentAllergens
{
    public class GameController
    {
        private DishGroup[] dishGroups;

        public GameController(IGlobalGameController globalGameController, CommandService commandService, GameCommand gameCommand)
        {
            commandService.AddCommandClass(gameCommand);
            globalGameController.EndScenarioEvent += correctly => commandService.RemoveCommandClass(gameCommand);
            // Finds only DishGroup objects active in loaded scenes when the container builds this.
            dishGroups = Object.FindObjectsOfType<DishGroup>();


        }

        public void DishSelected()
        {
            
        }
    }
}
