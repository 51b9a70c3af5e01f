/*
 * Ends the clean-area task once every item in play has been acted on. At construction it finds all
 * Item objects and listens to them. Selecting an item locks every button. Each action unlocks the
 * items that are interactable and still unfilled, and ends the scenario once all interactable
 * items are filled.
 */
using System;
using System.Linq;
using UnityEngine;
using Torrotec.Framework.Console;
using GlobalGameScripts;

namespace KeepTheWorkingAreaClean
{
  public class GameController
  {
    Item[] items;
    IGlobalGameController globalGameController;

    public GameController(IGlobalGameController globalGameController, CommandService commandService, GameCommand gameCommand)
    {
      commandService.AddCommandClass(gameCommand);
      globalGameController.EndScenarioEvent += correctly => commandService.RemoveCommandClass(gameCommand);
      this.globalGameController = globalGameController;
      items = GameObject.FindObjectsOfType<Item>();
      foreach (var item in items)
      {
        item.ActionEvent += Item_ActionEvent;
        item.SelectEvent += Item_SelectEvent;
      }
    }

    void Item_SelectEvent()
    {
      foreach (var item in items)
      {
        item.SetInteractable(false);
      }
    }

    void Item_ActionEvent()
    {
      var correctlyFilledIn = items.Count(i => i.FilledInCorrectly);
      var filledIn = items.Count(i => i.FilledIn && i.Interactable);
      var interactableItems = items.Count(i => i.Interactable);

      foreach (var item in items)
      {
        item.SetInteractable(!item.FilledIn && item.Interactable);
      }

      if (filledIn != interactableItems)
        return;

      // Success needs more than 80 percent right: with 5 interactable items, 5 correct passes (5 >
      // 4) but 4 does not.
      globalGameController.EndScenario((correctlyFilledIn > (interactableItems)*0.8f));
    }
  }

  public class GameCommand : ICommandClass
  {
    [Command("Yo")]
    public string Yo()
    {
      return $"Yo";
    }
  }
}
