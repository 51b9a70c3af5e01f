/*
 * Shows that the mission selection screen lists the tap-game missions of the difficulty set on its
 * slider, each with the player's best score and stars, and that clicking one loads that mission's
 * scene. The test plays one mission twice and builds a MissionButton prefab and the selection
 * scene in code. It also registers the login screens, because loading the main menu needs them.
 * Finally it checks that returning from the mission leaves only one main menu controller.
 */
using System.Linq;
using LevelSelector;
using TMPro;
using Torrotec.Framework;
using Torrotec.Framework.Controllers.MainMenu;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using Zenject;

namespace Game.Tests.Missions
{
    public class LevelSelectorTests
    {
        // "<title key> <best score or -> <lit stars>"
        private static string Show(Transform button)
        {
            // A star counts as lit only when fully opaque.
            var stars = button.GetComponentsInChildren<Image>().Count(i => i.name == "Star" && i.color.a == 1);
            return button.GetComponentInChildren<LocalizedTextMeshPro>().Key + " " + button.Find("Score").GetComponent<TextMeshProUGUI>().text + " " + new string('*', stars);
        }

        [Fact]
        public void TheMissionsOfATypeAtTheChosenDifficultyShowTheBestScoreAndAClickStartsOne()
        {
            using (var run = new GameRun())
            {
                Play.LogIn(run);
                // Two runs of mission 3 scoring 600 then 300. The list must show the best, 600,
                // with two stars lit.
                Play.Mission(run, 3, MissionResult.Completed, 600);
                Play.Mission(run, 3, MissionResult.Completed, 300);

                var prefab = Engine.Prefab("MissionButton", typeof(RectTransform), typeof(MissionButton), typeof(Button));
                var button = prefab.GetComponent<MissionButton>();
                prefab.GetComponent<Button>().onClick.AddListener(button.Pressed);
                Engine.Serialize(button, "title", Play.Child<LocalizedTextMeshPro>(prefab, "Title"));
                Engine.Serialize(button, "score", Play.Child<TextMeshProUGUI>(prefab, "Score"));
                Engine.Serialize(button, "background", Play.Child<Image>(prefab, "Background"));
                // Three separate children all named Star, which Show counts by that name.
                Engine.Serialize(button, "stars", Enumerable.Range(0, 3).Select(i => Play.Child<Image>(prefab, "Star")).ToArray());
                Login.Screens.Build(run);
                GameObject list = null;
                Slider slider = null;
                Engine.Scenes[run.Scenes.MissionSelectionScene] = () =>
                {
                    new GameObject("SceneContext").AddComponent<SceneContext>();
                    var group = new GameObject("TapGames").AddComponent<MissionGroup>();
                    list = Play.Child<GridLayoutGroup>(group.gameObject, "Levels").gameObject;
                    slider = Play.Child<Slider>(group.gameObject, "Difficulty");
                    slider.minValue = 1;
                    slider.maxValue = 3;
                    slider.wholeNumbers = true;
                    // Whole numbers from 1 to 3, starting at 1, so each value is one difficulty
                    // level.
                    slider.value = 1;
                    var difficulty = Engine.Serialize(slider.gameObject.AddComponent<DifficultySlider>(), "slider", slider);
                    Engine.Serialize(difficulty, "number", Play.Child<TextMeshProUGUI>(slider.gameObject, "Number"));
                    // Both listeners run on every change: the difficulty view updates, then the
                    // group rebuilds its buttons.
                    slider.onValueChanged.AddListener(v => difficulty.SliderChange());
                    slider.onValueChanged.AddListener(v => group.ShowLevels());
                    Engine.Serialize(group, "type", MissionGroup.Type.TapGame);
                    Engine.Serialize(group, "missionButton", button);
                    Engine.Serialize(group, "container", list);
                    Engine.Serialize(group, "difficultySlider", difficulty);
                    Engine.Serialize(group, "gridLayoutGroup", list.GetComponent<GridLayoutGroup>());
                };
                Play.Load(run, run.Scenes.MainMenuScene, run.Scenes.MissionSelectionScene);
                run.RunUntil(() => list.transform.childCount > 0);

                // Four missions at difficulty 1, of which only the second has a score; a dash
                // stands where there is none.
                Assert.Equal(new[] { "TapGame.InfectedWounds.Name - ", "TapGame.CleaningKitchen.Name 600 **", "TapGame.DifferentAllergens.Name - ", "TapGame.HACCPExplain.Name - " },
                    list.transform.Cast<Transform>().Select(Show));
                // Difficulty 2 has no tap-game missions, so the list empties. Going back to 1
                // rebuilds all four buttons.
                slider.value = 2;
                run.RunUntil(() => list.transform.childCount == 0);
                slider.value = 1;
                run.RunUntil(() => list.transform.childCount == 4);

                // The click sets the loaded mission at once. Its scene then replaces the selection
                // scene, and the menu background is unloaded with it.
                list.transform.GetChild(1).GetComponent<Button>().OnPointerClick(new PointerEventData(EventSystem.current));
                Assert.Equal("TapGame.CleaningKitchen.1", run.Container.Resolve<IMissionService>().LoadedMission.Name);
                run.RunUntil(() => run.IsLoaded("CleaningKitchen") && !run.IsLoaded(run.Scenes.MissionSelectionScene));
                Assert.False(run.IsLoaded(run.Scenes.MenuBackgroundScene));

                // The game's return loads the menus again; Back leaves the main menu it returns to.
                Play.Load(run, run.Scenes.MainMenuScene, run.Scenes.MissionSelectionScene);
                // Reloading the menus must not leave a second main menu controller.
                Assert.Single(Object.FindObjectsOfType<MainMenuController>());
                Object.FindObjectOfType<MissionGroup>().BackToMainMenu();
                run.RunUntil(() => !run.IsLoaded(run.Scenes.MissionSelectionScene));
                Assert.Single(Object.FindObjectsOfType<MainMenuController>());
            }
        }
    }
}
