/*
 * Builds the mission selection scene in code. It assembles a tile prefab whose serialized fields a
 * SelectMissionController reads, and registers a scene factory that installs that prefab. It then
 * loads the scene over the main menu the way the menu does. Tests first play missions through
 * Play, then read each tile as one line through Show and click tiles to check that only unlocked
 * ones start their mission.
 */
using System.Linq;
using TMPro;
using Torrotec.Framework;
using Torrotec.Framework.Controllers;
using Torrotec.Framework.Controllers.MissionSelection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using Zenject;

namespace Game.Tests.Missions
{
    public class MissionSelectionTests
    {
        // Opens the mission selection over the main menu as the menu does; returns its tiles in order.
        private static SelectMissionController[] Open(GameRun run)
        {
            // Each Serialize call sets the field named by the string on the tile's controller. The
            // child names given here, such as "Lock", are the ones Show looks up later.
            var tile = Engine.Prefab("MissionSelect", typeof(RectTransform), typeof(SelectMissionController), typeof(Button));
            var select = tile.GetComponent<SelectMissionController>();
            // Clicks sent with OnPointerClick in the tests reach StartMission through this
            // listener.
            tile.GetComponent<Button>().onClick.AddListener(select.StartMission);
            Engine.Serialize(select, "button", tile.GetComponent<Button>());
            Engine.Serialize(select, "icon", Play.Child<Image>(tile, "Icon"));
            Engine.Serialize(select, "missionName", Play.Child<LocalizedTextMeshPro>(tile, "Name"));
            Engine.Serialize(select, "missionNumber", Play.Child<TextMeshProUGUI>(tile, "Number"));
            Engine.Serialize(select, "highScore", Play.Child<TextMeshProUGUI>(tile, "HighScore"));
            Engine.Serialize(select, "lockedIcon", Play.Child<Image>(tile, "Lock"));
            Engine.Serialize(select, "UnlockObject", Play.Child<Image>(tile, "Unlock").gameObject);
            foreach (var field in new[] { "starOne", "starTwo", "starThree" })
            {
                var star = Play.Child<StarController>(tile, field);
                // Serialize returns the object it was given, so the star, with its image already
                // set on its own GameObject, becomes the tile's star field. Show then counts lit
                // stars by reading that image's enabled flag.
                Engine.Serialize(select, field, Engine.Serialize(star, "starImage", star.gameObject.AddComponent<Image>()));
            }
            // The closure assigns this only when the loader runs the factory, so it is read only
            // after Play.Load returns.
            GameObject viewport = null;
            Engine.Scenes[run.Scenes.MissionSelectionScene] = () =>
            {
                var context = new GameObject("SceneContext").AddComponent<SceneContext>();
                // The tile prefab is handed to the scene's installer as MissionSelectPrefab, so
                // the scene's container has the prefab to build tiles from.
                context.Installers.Add(Engine.Serialize(context.gameObject.AddComponent<MissionSelectionInstaller>(), "MissionSelectPrefab", tile));
                var controller = new GameObject("MissionSelection").AddComponent<MissionSelectionController>();
                viewport = Play.Child<RectTransform>(controller.gameObject, "Viewport").gameObject;
                Engine.Serialize(controller, "missionSelectionViewPort", viewport);
                Engine.Serialize(controller, "nullMissionPrefab", Engine.Prefab("NullMission", typeof(LayoutElement)));
                Engine.Serialize(controller, "scrollRect", Play.Child<ScrollRect>(controller.gameObject, "Scroll"));
            };
            // Loads the main menu and the selection scene together, as the menu does, and waits
            // until both are loaded.
            Play.Load(run, run.Scenes.MainMenuScene, run.Scenes.MissionSelectionScene);
            // Tiles come back in hierarchy order, which the first test shows to be mission number
            // order.
            return viewport.GetComponentsInChildren<SelectMissionController>();
        }

        // "<number> <open|locked|unlocking> <high score> <lit stars>"
        private static string Show(SelectMissionController tile)
        {
            // Locked tiles split in two by whether their Lock child is still shown. A hidden lock
            // means the tile is fading open, as for "2 unlocking" after mission 1 was scored.
            var state = !tile.IsLocked ? "open" : tile.transform.Find("Lock").gameObject.activeSelf ? "locked" : "unlocking";
            var stars = new[] { tile.StarOne, tile.StarTwo, tile.StarThree }.Count(s => s.GetComponent<Image>().enabled);
            // An empty high score and no stars leave trailing spaces, as in "3 locked  ".
            return tile.MissionNumber.text + " " + state + " " + tile.HighScore.text + " " + new string('*', stars);
        }

        [Fact]
        public void OneTilePerMissionAndAClickOnAnUnlockedOneStartsIt()
        {
            using (var run = new GameRun())
            {
                Play.LogIn(run);
                Play.Mission(run, 1, MissionResult.Completed, 700);
                var tiles = Open(run);

                Assert.Equal(Enumerable.Range(1, 11).Select(n => n.ToString()), tiles.Select(t => t.MissionNumber.text));
                // One completed run scoring 700 gives mission 1 two stars, lets mission 2 fade
                // open, and leaves mission 3 locked.
                Assert.Equal(new[] { "1 open 700 **", "2 unlocking  ", "3 locked  " }, tiles.Take(3).Select(Show));
                // Clicking the locked third tile must leave no mission loaded.
                tiles[2].GetComponent<Button>().OnPointerClick(new PointerEventData(EventSystem.current));
                Assert.Null(run.Container.Resolve<IMissionService>().LoadedMission);

                // The unlocking tile's button comes back when its fade ends.
                run.RunUntil(() => tiles[1].GetComponent<Button>().enabled, 400);
                // Clicking the now enabled second tile loads mission 2.
                tiles[1].GetComponent<Button>().OnPointerClick(new PointerEventData(EventSystem.current));
                Assert.Equal("FindAndDecide.KeepTheWorkingAreaClean.1", run.Container.Resolve<IMissionService>().LoadedMission.Name);
                // Starting the mission loads its own scene and drops the menu background; the next
                // assertion checks that both menus are gone too.
                run.RunUntil(() => run.IsLoaded("KeepTheWorkingAreaClean") && !run.IsLoaded(run.Scenes.MenuBackgroundScene));
                Assert.False(run.IsLoaded(run.Scenes.MissionSelectionScene) || run.IsLoaded(run.Scenes.MainMenuScene));
            }
        }

        [Fact]
        public void ATileIsOpenWithAScoreOrAfterAScoredOneAndLightsAStarPerThresholdReached()
        {
            using (var run = new GameRun())
            {
                Play.LogIn(run);
                Play.Mission(run, 1, MissionResult.Completed, 200);
                // Only completed runs count toward the high score: the failed 900 leaves mission 1
                // at 299, and that score lights no star.
                Play.Mission(run, 1, MissionResult.Completed, 299);
                Play.Mission(run, 1, MissionResult.Failed, 900);
                Play.Mission(run, 2, MissionResult.Completed, 600);
                Play.Mission(run, 3, MissionResult.Completed, 850);
                Play.Mission(run, 4, MissionResult.Failed, 900);
                Play.Mission(run, 6, MissionResult.Completed, 300);
                // Traced: 600 lights two stars, 850 three and 300 one. Mission 4 has only a failed
                // run and no score, yet it is open because mission 3 is scored. Mission 5 stays
                // locked because mission 4 has no score. Mission 6 is open because it has a score
                // of its own, and mission 7 is fading open after it.
                Assert.Equal(new[] { "1 open 299 ", "2 open 600 **", "3 open 850 ***", "4 open  ", "5 locked  ", "6 open 300 *", "7 unlocking  ", "8 locked  " },
                    Open(run).Take(8).Select(Show));
            }
        }
    }
}
