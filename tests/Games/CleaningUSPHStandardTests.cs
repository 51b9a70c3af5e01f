/*
 * Builds the two-bucket cleaning scene by hand and checks that matching every part wins, that
 * running out of time fails, and which parts the check counts at each difficulty. Build gives a
 * shared controller the choices for each part and creates one bucket per target with its correct
 * state. Under each bucket it adds one tappable child per part, wired to that part's switch
 * method, plus Good and Wrong marks. Set cycles a part by clicking until the shown sprite name or
 * thermometer text matches.
 */
using System.Linq;
using CleaningUSPHStandard;
using GlobalGameScripts;
using Torrotec.Framework;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Zenject;

namespace Game.Tests.Games
{
    // Two cleaning buckets, one for washing and one for sanitising; the player taps each one's
    // thermometer, bucket, cloth and label to cycle them until they fit.
    public class CleaningUSPHStandardTests
    {
        private const string Cleaning = "FindAndDecide.CleaningUSPHStandard.1";
        /// <summary>
        /// This index order is shared with the Targets columns and with the switch actions in
        /// Build; the thermometer is last, at index 3.
        /// </summary>
        private static readonly string[] Parts = { "Bucket", "Cloth", "Label", "Thermometer" };
        /// <summary>
        /// The washing bucket is red with detergent at 50 °C and the sanitising one is green with
        /// sanitiser at 40 °C; both temperatures lie in the 40 to 50 range each bucket accepts.
        /// </summary>
        private static readonly string[][] Targets = { new[] { "Red", "Red", "Detergent", "50 °C" }, new[] { "Green", "Green", "Sanitiser", "40 °C" } };
        private Bucket[] buckets;

        private static BucketElement[] Elements(params string[] names)
        {
            return names.Select(name =>
            {
                // Each element carries its name both as a field and as the name of its sprite,
                // which is what Set compares against on screen.
                return Engine.Serialize(Engine.Serialize(new BucketElement(), "name", name), "sprite", new Sprite { name = name });
            }).ToArray();
        }

        private void Build(SceneContext context)
        {
            context.Installers.Add(MissionScene.Add<CleaningUSPHStandard.GameInstaller>("Installer", null));
            var controller = MissionScene.Add<BucketController>("Buckets", null, ("bucket", Elements("Red", "Green", "Blue", "Yellow")),
                ("cloth", Elements("Red", "Green", "Blue", "Yellow")), ("label", Elements("Detergent", "Sanitiser", "Water")), ("thermometer", new[] { 20, 30, 40, 50, 60, 70 }));
            // Each bucket is named after its label, Detergent or Sanitiser, and is given the
            // controller and its correct state.
            buckets = Targets.Select(target => MissionScene.Add<Bucket>(target[2], controller.transform, ("bucketController", controller),
                ("correctState", new BucketState { Bucket = target[0], Cloth = target[1], Label = target[2], ThermometerMin = 40, ThermometerMax = 50 }))).ToArray();
            foreach (var bucket in buckets)
            {
                // The thermometer shows as Text and the other parts as Image, matching what Set
                // reads back.
                var parts = Parts.Select(p => p == "Thermometer" ? (Component)MissionScene.Add<Text>(p, bucket.transform) : MissionScene.Add<Image>(p, bucket.transform)).ToArray();
                var taps = new UnityEngine.Events.UnityAction[] { bucket.SwitchBucket, bucket.SwitchCloth, bucket.SwitchLabel, bucket.SwitchThermometer };
                for (var i = 0; i < 4; i++)
                {
                    // Each part is serialised into the bucket under its lowercased name, such as
                    // "cloth".
                    Engine.Serialize(bucket, Parts[i].ToLower(), parts[i]);
                    parts[i].gameObject.AddComponent<Button>().onClick.AddListener(taps[i]);
                }
                Engine.Serialize(bucket, "good", MissionScene.Add<Image>("Good", bucket.transform).gameObject);
                Engine.Serialize(bucket, "wrong", MissionScene.Add<Image>("Wrong", bucket.transform).gameObject);
            }
            // The controller gets the buckets only after both are fully wired.
            Engine.Serialize(controller, "buckets", buckets);
        }

        // Taps a part of a bucket until it shows the value.
        private static void Set(Bucket bucket, int part, string value)
        {
            var shown = bucket.transform.Find(Parts[part]);
            // At most six clicks, the length of the longest choice list (six temperatures), so a
            // value that never shows ends the loop.
            for (var i = 0; i < 6 && (part == 3 ? shown.GetComponent<Text>().text : shown.GetComponent<Image>().sprite.name) != value; i++)
            {
                MissionScene.Click(shown.GetComponent<Button>());
            }
        }

        [Fact]
        public void FittingEveryBucketWinsAndRunningOutOfTimeFails()
        {
            using (var scene = new MissionScene())
            {
                scene.Start(Cleaning, Build);
                scene.Play();
                scene.Seconds(6);
                for (var b = 0; b < 2; b++)
                {
                    for (var part = 0; part < 4; part++)
                    {
                        // Each bucket's parts are set in Parts order from its own target column.
                        Set(buckets[b], part, Targets[b][part]);
                    }
                }
                Assert.Equal(GlobalGameState.Score, scene.Game.GlobalGameState);
                // Every bucket shows its Good mark and hides its Wrong one.
                Assert.All(buckets, b => Assert.Equal((true, false), (b.transform.Find("Good").gameObject.activeSelf, b.transform.Find("Wrong").gameObject.activeSelf)));
                scene.Seconds(2);
                scene.Continue();

                scene.Start(Cleaning, Build);
                scene.Play();
                // Sixty seconds without taps is expected to run out the clock.
                scene.Seconds(60);
                Assert.Equal(GlobalGameState.Failed, scene.Game.GlobalGameState);
                scene.Continue();
                scene.AssertStored(900, MissionResult.Completed, MissionResult.Failed);
            }
        }

        // The bucket always counts, the cloth from difficulty 1, the label from 2, the thermometer
        // (within the range, both ends in) from 3.
        [Fact]
        public void TheChecksThatCountGrowWithDifficulty()
        {
            using (var scene = new MissionScene())
            {
                scene.Start(Cleaning, Build);
                var bucket = buckets[0];
                // Red keeps the second bucket wrong, and cycling to it never passes its Green.
                Set(buckets[1], 0, "Red");
                // One wrong value per part, in Parts order.
                var wrong = new[] { "Blue", "Blue", "Water", "60 °C" };
                for (var difficulty = 0; difficulty < 4; difficulty++)
                {
                    scene.Game.SetDifficulty(difficulty);
                    for (var part = 0; part < 4; part++)
                    {
                        // Every part is set to its target except the one under test, which gets
                        // its wrong value.
                        Enumerable.Range(0, 4).ToList().ForEach(p => Set(bucket, p, p == part ? wrong[p] : Targets[0][p]));
                        // A wrong part only spoils the check once difficulty has reached its
                        // index: at difficulty 1 a wrong bucket or cloth fails, but a wrong label
                        // or thermometer still passes.
                        Assert.Equal(part > difficulty, bucket.IsStateCorrect());
                    }
                }
                // Runs at difficulty 3, the last one set in the loop, where both ends of the
                // accepted range pass.
                foreach (var edge in new[] { "40 °C", "50 °C" })
                {
                    Set(bucket, 3, edge);
                    Assert.True(bucket.IsStateCorrect());
                }
                // Play was never started, so the game is still in its countdown.
                Assert.Equal(GlobalGameState.Countdown, scene.Game.GlobalGameState);
            }
        }
    }
}
