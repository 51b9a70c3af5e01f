/*
 * Plays the KeepTheWorkingAreaClean mission twice: four right answers and one wrong, then five
 * right answers. Build gives six Items a spot button that opens the item's menu, Right and Wrong
 * buttons that call DoAction, and their serialized fields. Choose opens a spot, checks that
 * another spot is locked meanwhile, answers, and advances a frame.
 */
using System.Linq;
using GlobalGameScripts;
using KeepTheWorkingAreaClean;
using Torrotec.Framework;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Zenject;

namespace Game.Tests.Games
{
    // KeepTheWorkingAreaClean: each spot of the workstation opens a menu where the player picks the
    // right or the wrong measure; all answered, more than 80 % right wins.
    public class KeepTheWorkingAreaCleanTests
    {
        // The scene: five spots of difficulty 0 and one of difficulty 1, each with its menu.
        private static void Build(SceneContext context)
        {
            context.Installers.Add(MissionScene.Add<KeepTheWorkingAreaClean.GameInstaller>("Installer", null));
            for (var i = 0; i < 6; i++)
            {
                var item = new GameObject("Item" + i).AddComponent<Item>();
                var spot = MissionScene.Add<Image>("Spot", item.transform).gameObject.AddComponent<Button>();
                spot.onClick.AddListener(item.SelectItem);
                var menu = new GameObject("Menu");
                menu.transform.SetParent(item.transform, false);
                MissionScene.Add<Button>("Right", menu.transform).onClick.AddListener(() => item.DoAction(true));
                MissionScene.Add<Button>("Wrong", menu.transform).onClick.AddListener(() => item.DoAction(false));
                foreach (var (field, value) in new (string, object)[] { ("selectedMenu", menu), ("spotlight", new GameObject("Light")),
                    ("button", spot), ("correctState", MissionScene.Add<Image>("Solved", item.transform)), ("difficulty", i / 5) })
                {
                    Engine.Serialize(item, field, value);
                }
            }
        }

        private static Button Spot(int item)
        {
            return GameObject.Find("Item" + item).transform.Find("Spot").GetComponent<Button>();
        }

        // Opens the spot's menu and picks the right or the wrong measure.
        private static void Choose(int item, bool right)
        {
            MissionScene.Click(Spot(item));
            // While a menu is open, the next spot (wrapping within 0–4) cannot be tapped.
            Assert.False(Spot((item + 1) % 5).interactable);
            MissionScene.Click(GameObject.Find("Item" + item).transform.Find(right ? "Menu/Right" : "Menu/Wrong").GetComponent<Button>());
            Engine.Step(0);
        }

        [Fact]
        public void AnsweringTheUnlockedSpotsWinsAboveEightyPercentAndAWrongAnswerCostsTime()
        {
            using (var scene = new MissionScene())
            {
                const string mission = "FindAndDecide.KeepTheWorkingAreaClean.1";
                scene.Start(mission, Build);
                scene.Play();
                // In this run the difficulty-1 spot stays hidden.
                Assert.False(Spot(5).gameObject.activeSelf);
                for (var i = 0; i < 4; i++)
                {
                    Choose(i, true);
                }
                // The spot is still tappable after the other four were answered.
                Assert.True(Spot(4).interactable);
                Choose(4, false);
                // Four right out of five is exactly 80 %, not above it, so the run fails; the
                // remaining time is asserted exactly.
                Assert.Equal((59f, GlobalGameState.Failed), (scene.Game.RemainingTime, scene.Game.GlobalGameState));
                scene.Continue();

                scene.Start(mission, Build);
                scene.Play();
                for (var i = 0; i < 5; i++)
                {
                    // Three seconds pass before each answer, fifteen in total, and the game must
                    // still be running.
                    scene.Seconds(3);
                    Assert.Equal(GlobalGameState.Game, scene.Game.GlobalGameState);
                    Choose(i, true);
                }
                // Five right out of five is 100 %.
                Assert.Equal(GlobalGameState.Score, scene.Game.GlobalGameState);
                scene.Continue();

                scene.AssertStored(750, MissionResult.Failed, MissionResult.Completed);
            }
        }
    }
}
