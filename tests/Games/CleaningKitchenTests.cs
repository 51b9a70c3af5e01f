/*
 * Builds the kitchen's bubble scene by hand, with the mission name rewritten to the level under
 * test, and checks how many bubbles each level spawns and how taps on them play out. Start wires a
 * bubble prefab, three ordered steps with a small marker each in the order strip, and four false
 * bubbles into the spawner, then returns the markers. Tap clicks the first bubble with a given key
 * and returns where it stood. Keys lists every bubble key in ordinal order for comparison.
 */
using System.Linq;
using GlobalGameScripts;
using Torrotec.Framework;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Zenject;

namespace Game.Tests.Games
{
    // The bubble rules, with the kitchen's mission played at other levels (the mission row as if it
    // ended in that digit): three steps to tap in order, four false ones, the order strip.
    public class CleaningKitchenTests
    {
        /// <summary>
        /// The correct steps, in the order they must be tapped.
        /// </summary>
        private static readonly string[] Steps = { "Scrape", "Wash", "Rinse" };

        private static SmallBubble[] Start(MissionScene scene, int level)
        {
            // Filled in by the build callback, which runs inside scene.Start before Start returns
            // it.
            SmallBubble[] order = null;
            scene.Start("TapGame.CleaningKitchen.1", context =>
            {
                // The scene loads as level 1, but the loaded mission's name is changed to end in
                // the level digit, so the game plays at that level.
                scene.Resolve<IMissionService>().LoadedMission.Name = "TapGame.CleaningKitchen." + level;
                var prefab = Engine.Prefab("Bubble", typeof(Image), typeof(Button), typeof(Bubble));
                Engine.Serialize(prefab.GetComponent<Bubble>(), "description", MissionScene.Add<LocalizedTextMeshPro>("Text", prefab.transform));
                prefab.GetComponent<Button>().onClick.AddListener(prefab.GetComponent<Bubble>().Pressed);
                context.Installers.Add(MissionScene.Add<CleaningKitchen.GameInstaller>("Installer", null, ("bubblePrefab", prefab.GetComponent<Bubble>())));
                var area = new GameObject("Area", typeof(RectTransform)).GetComponent<RectTransform>();
                area.sizeDelta = new Vector2(1000, 600);
                // Each marker gets an object for its unknown look and one named after its step;
                // their order matches Steps.
                order = Steps.Select(s => MissionScene.Add<SmallBubble>(s, null, ("unknown", new GameObject("?")), ("bubble", new GameObject(s)))).ToArray();
                MissionScene.Add<BubbleSpawner>("Bubbles", null, ("rectTransfrom", area),
                    ("correctBubbleParameters", Steps.Select(s => new Bubble.Parameters { DescriptionKey = s }).ToArray()),
                    ("falseBubbleParameters", new[] { "Soak", "Wipe", "Spray", "Polish" }.Select(s => new Bubble.Parameters { DescriptionKey = s }).ToArray()),
                    ("bubbleOrder", MissionScene.Add<BubbleOrder>("Order", null, ("bubbles", order))));
            });
            return order;
        }

        private static Bubble[] Bubbles()
        {
            return Object.FindObjectsOfType<Bubble>();
        }

        private static Vector3 Tap(string key)
        {
            var bubble = Bubbles().First(b => b.State.DescriptionKey == key);
            var at = bubble.transform.localPosition;
            // The position is read before the click because a wrong tap moves the bubble.
            MissionScene.Click(bubble.GetComponent<Button>());
            // A zero step lets the game react to the tap before anything is read back.
            Engine.Step(0);
            return at;
        }

        private static string Keys()
        {
            // Ordinal sorting makes the expected strings independent of culture.
            return string.Join(" ", Bubbles().Select(b => b.State.DescriptionKey).OrderBy(k => k, System.StringComparer.Ordinal));
        }

        // Past the first level each level adds two bubbles: false ones, and when those run out,
        // repeats of the steps.
        [Fact]
        public void AtTheTopLevelTheStepsComeWithEveryFalseBubbleAndTwoRepeats()
        {
            using (var scene = new MissionScene())
            {
                // Level 4 has all four false bubbles and, once those run out, repeats of Scrape
                // and Wash, nine bubbles in all.
                Start(scene, 4);
                Assert.Equal("Polish Rinse Scrape Scrape Soak Spray Wash Wash Wipe", Keys());
            }
        }

        [Fact]
        public void AWrongTapCostsASecondAndTheBubbleComesBackElsewhereTheStepsInOrderWinAndALeftoverTapIsIgnored()
        {
            using (var scene = new MissionScene())
            {
                var order = Start(scene, 2);
                // Level 2 adds two false bubbles, Soak and Wipe, to the three steps.
                Assert.Equal("Rinse Scrape Soak Wash Wipe", Keys());
                scene.Play();
                var time = scene.Game.RemainingTime;
                // Wash is a real step, but tapped before Scrape it counts as wrong too.
                foreach (var wrong in new[] { "Soak", "Wash" })
                {
                    var was = Tap(wrong);
                    // Each wrong tap takes exactly one second off the remaining time; time is
                    // lowered before it is compared.
                    Assert.Equal(time -= 1, scene.Game.RemainingTime);
                    Assert.Equal("Rinse Scrape Soak Wash Wipe", Keys());
                    // The wrongly tapped bubble stays in play but is moved to a new place.
                    Assert.NotEqual(was, Bubbles().Single(b => b.State.DescriptionKey == wrong).transform.localPosition);
                }
                // No marker shows yet because no step has been tapped in order.
                Assert.DoesNotContain(order, o => o.ShowBubble);

                Tap("Scrape");
                // After the first right tap, only that step's marker shows.
                Assert.Equal(new[] { true, false, false }, order.Select(o => o.ShowBubble));
                Tap("Wash");
                Tap("Rinse");
                Assert.Equal(GlobalGameState.Score, scene.Game.GlobalGameState);
                Tap("Soak");
                // The tap after the win leaves the game at Score, with one bubble left in the
                // scene.
                Assert.Equal((GlobalGameState.Score, 1), (scene.Game.GlobalGameState, Bubbles().Length));
            }
        }
    }
}
