/*
 * Registers the console commands and judges the whole round across every DishGroup found in the
 * scene.
 */
using System.Linq;
using UnityEngine;
using GlobalGameScripts;
using Torrotec.Framework.Console;

namespace DifferentAllergens
{
    public class GameController
    {
        private DishGroup[] dishGroups;
        private IGlobalGameController globalGameController;

        public GameController(IGlobalGameController globalGameController, CommandService commandService, GameCommand gameCommand)
        {
            commandService.AddCommandClass(gameCommand);
            globalGameController.EndScenarioEvent += correctly => commandService.RemoveCommandClass(gameCommand);
            // The search runs once, at construction during install; FindObjectsOfType returns only
            // active objects, so groups activated later are not counted.
            dishGroups = Object.FindObjectsOfType<DishGroup>();
            this.globalGameController = globalGameController;
        }

        public void DishSelected()
        {
            // The round is won once every dish of every group is right.
            if (dishGroups.All(g => g.Correct))
            {
                globalGameController.EndScenario(true);
            }
        }
    }
}
