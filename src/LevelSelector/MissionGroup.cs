/*
 * Lists this group's missions for the chosen difficulty and starts the one that is picked.
 * ShowLevels destroys the old buttons, then creates a button for each enabled mission whose name
 * contains the group type and ends in the slider's digit, and wires each button to
 * MissionSelected. The grid layout is switched off while the buttons are built and turned back on
 * in LateUpdate.
 */
using System.Collections.Generic;
using System.Linq;
using Torrotec.Framework;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Zenject;

namespace LevelSelector
{
  public class MissionGroup : MonoBehaviour
  {
    [SerializeField] Type type;
    [SerializeField] MissionButton missionButton;
    [SerializeField] GameObject container;
    [SerializeField] DifficultySlider difficultySlider;
    [SerializeField] GridLayoutGroup gridLayoutGroup;

    [Inject] IMissionService missionService;
    [Inject] IScoreService scoreService;
    [Inject] IPlayerService playerService;
    [Inject] SceneControl sceneControl;
    [Inject] DiContainer diContainer;

    List<MissionButton> missionButtons;

    void Start()
    {
      ShowLevels();
    }

    public void ShowLevels()
    {
      gridLayoutGroup.enabled = false;
      Reset();
      var missions = missionService.All();
      var typeName = type.ToString();
      foreach (var mission in missions)
      {
        var missionName = mission.Name;
        if (!mission.Enabled)
          continue;

        // Substring match: the group name only has to appear somewhere in the mission name.
        if (!missionName.Contains(typeName))
          continue;

        // The last character of the name is the difficulty digit, so a name ending in 2 is shown
        // only when the slider is at 2.
        if ($"{difficultySlider.Difficulty}" != missionName.Substring(missionName.Length - 1, 1))
          continue;

        // Instantiating through the DI container runs injection on the new object's components.
        var newMissionButton = diContainer.InstantiatePrefabForComponent<MissionButton>(missionButton);
        newMissionButton.Initialize(scoreService, playerService, mission);
        newMissionButton.MissionSelectedEvent += MissionSelected;
        newMissionButton.transform.SetParent(container.transform, false);
        // Buttons are placed 350 units apart in list order, so the third sits at x 700.
        newMissionButton.transform.localPosition = new Vector3(350 * missionButtons.Count, -200, 0);
        missionButtons.Add(newMissionButton);
      }
    }

    /// <summary>
    /// The first call creates the list; later calls destroy every listed button and empty the list.
    /// </summary>
    void Reset()
    {
      if (missionButtons == null)
      {
        missionButtons = new List<MissionButton>();
      }
      else
      {
        foreach (var button in missionButtons)
        {
          Destroy(button.gameObject);
        }

        missionButtons.Clear();
      }
    }

    /// <summary>
    /// Runs every frame, so the layout turned off in ShowLevels is back on by the end of that
    /// frame.
    /// </summary>
    void LateUpdate()
    {
      gridLayoutGroup.enabled = true;
    }

    void MissionSelected(Mission mission)
    {
      // The mission scene loads additively before the menu scenes are unloaded, and only then is
      // the mission selected.
      SceneManager.LoadScene(mission.MainSceneName, LoadSceneMode.Additive);
      SceneManager.UnloadScene(sceneControl.Scenes.MenuBackgroundScene);
      SceneManager.UnloadScene(sceneControl.Scenes.MainMenuScene);
      SceneManager.UnloadScene(sceneControl.Scenes.MissionSelectionScene);
      missionService.LoadMission(mission.Id);
    }

    public void BackToMainMenu()
    {
      // The main menu stays loaded beside the selection.
      SceneManager.UnloadScene(sceneControl.Scenes.MissionSelectionScene);
    }

    public enum Type
    {
      TapGame,
      Quiz,
      FindAndDecide,
      PlaceAndStore,
      DragAndDrop,
      SliceGame
    }
  }
}
