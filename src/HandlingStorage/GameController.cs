/*
 * Adds the scene's console command class to the command service at construction and removes it
 * when the scenario ends; its Yo command returns the text "Yo".
 */
using UnityEngine;
using Torrotec.Framework.Console;
using GlobalGameScripts;


namespace HandlingStorage
{
  public class GameCommand : ICommandClass
  {
    [Command("Yo")]
    public string Yo()
    {
      return $"Yo";
    }
  }

  public class GameController
  {
    public GameController(IGlobalGameController globalGameController, CommandService commandService, GameCommand gameCommand)
    {
      commandService.AddCommandClass(gameCommand);
      globalGameController.EndScenarioEvent += correctly => commandService.RemoveCommandClass(gameCommand);
    }
  }
}
