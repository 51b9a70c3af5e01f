/*
 * Spawns the cleaning materials for the scene and decides when the sorting task is done. Start
 * picks a count from the difficulty, puts each material on a random free snap point with a random
 * type, and subscribes to its snap event. After each snap every material is rechecked, and the
 * scenario ends as correct once all of them sit on matching shelves. When the scenario ends, each
 * material shows its feedback.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using GlobalGameScripts;
using System;
using Zenject;

namespace HandlingStorage
{
  public class CleaningMaterialContainer : MonoBehaviour
  {
    [Inject] IGlobalGameController globalGameController;
    [SerializeField] CleaningMaterial cleaningMaterialPrefab;

    Shelf[] shelfs;
    List<CleaningMaterial> cleaningMaterials;

    void Start()
    {
      cleaningMaterials = new List<CleaningMaterial>();
      shelfs = FindObjectsOfType<Shelf>();

      int materials = 0;

      // Difficulty 0 to 3 gives 7, 9, 12 or 14 materials; any other value gives none.
      switch (globalGameController.Difficulty)
      {
        case 0:
          materials = 7;
          break;
        case 1:
          materials = 9;
          break;
        case 2:
          materials = 12;
          break;
        case 3:
          materials = 14;
          break;
      }

      for (int i = 0; i < materials; i++)
      {
        var chosenShelf = shelfs[UnityEngine.Random.Range(0, shelfs.Length)];
        // Only the first two snap points of a shelf are drawn from, since the integer Range
        // excludes 2.
        var chosenSnapPoint = chosenShelf.SnapPoints[UnityEngine.Random.Range(0, 2)];
        // Shelf and point are redrawn together until the point is free.
        while (chosenSnapPoint.Occupied)
        {
          chosenShelf = shelfs[UnityEngine.Random.Range(0, shelfs.Length)];
          chosenSnapPoint = chosenShelf.SnapPoints[UnityEngine.Random.Range(0, 2)];
        }

        var chosenIndex = UnityEngine.Random.Range(0, 3);
        var chosenType = chosenIndex == 0 ? CleaningType.Acidic : chosenIndex == 1 ? CleaningType.Alkaline : CleaningType.Neutral;
        // No type may have more than six materials, so with 14 materials every type gets at least
        // two.
        while (cleaningMaterials.Count(cm => cm.CleaningType == chosenType) >= 6)
        {
          chosenIndex = UnityEngine.Random.Range(0, 3);
          chosenType = chosenIndex == 0 ? CleaningType.Acidic : chosenIndex == 1 ? CleaningType.Alkaline : CleaningType.Neutral;
        }

        var cleaningMaterial = Instantiate(cleaningMaterialPrefab);
        cleaningMaterial.Initialize(chosenType, chosenSnapPoint, shelfs);
        cleaningMaterial.transform.SetParent(transform, false);

        cleaningMaterial.snapOnSnapPointEvent += CleaningMaterial_snapOnSnapPointEvent;

        cleaningMaterials.Add(cleaningMaterial);
      }


      globalGameController.EndScenarioEvent += GlobalGameController_EndScenarioEvent;
    }

    private void GlobalGameController_EndScenarioEvent(bool correctly)
    {
      foreach (var cm in cleaningMaterials)
      {
        cm.ShowFeedback();
      }
    }

    private void CleaningMaterial_snapOnSnapPointEvent()
    {
      foreach (var cm in cleaningMaterials)
      {
        if (!cm.CheckIfCorrect())
          return;
      }

      // Reached only when no material fails CheckIfCorrect.
      globalGameController.EndScenario(true);
    }
  }
}
