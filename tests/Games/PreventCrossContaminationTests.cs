/*
 * Plays the PreventCrossContamination mission twice: every food cut with the knife cleaned between
 * types, then a type change without cleaning. Build lays out five foods under a ShowItems parent,
 * wires the clean-knife button both to clear the slicer's last food type and to play its sound,
 * and sets the knife sprites. Cut replays an upward drag over several frames and reports a cut
 * when the number of Item components in the scene falls.
 */
using System.Linq;
using GlobalGameScripts;
using PreventCrossContamination;
using Torrotec.Framework;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using Zenject;

namespace Game.Tests.Games
{
    // PreventCrossContamination: foods in a row are sliced with an upward drag through them; the
    // knife is cleaned (its button) before a food of another type is cut.
    public class PreventCrossContaminationTests
    {
        /// <summary>
        /// Food i has this type: two meats, one vegetable, then two fish.
        /// </summary>
        private static readonly Item.Type[] Foods = { Item.Type.Meat, Item.Type.Meat, Item.Type.VegetablesAndFruits, Item.Type.FishAndSeaFood, Item.Type.FishAndSeaFood };
        /// <summary>
        /// Icon is the clean knife's sprite and Meat the dirty knife's sprite; the assertions
        /// compare them by reference.
        /// </summary>
        private static readonly Sprite Icon = new Sprite(), Meat = new Sprite();

        // The scene: the slicer, the five foods (100 x 100, 200 apart, trigger colliders) under
        // ShowItems, and the clean-knife button.
        private static void Build(SceneContext context)
        {
            context.Installers.Add(MissionScene.Add<PreventCrossContamination.GameInstaller>("Installer", null));
            var slicer = MissionScene.Add<AudioSource>("Slicer", null).gameObject.AddComponent<MouseSlicer>();
            Engine.Serialize(slicer, "sliceClips", new[] { new AudioClip() });
            var items = MissionScene.Add<ShowItems>("Items", null).transform;
            for (var i = 0; i < Foods.Length; i++)
            {
                var food = new GameObject("Food" + i, typeof(RectTransform), typeof(Image), typeof(PolygonCollider2D));
                food.GetComponent<PolygonCollider2D>().isTrigger = true;
                food.transform.SetParent(items, false);
                // The foods sit at x 200, 400, 600, 800 and 1000, at y 300.
                food.transform.localPosition = new Vector3(200 + 200 * i, 300);
                Engine.Serialize(food.AddComponent<Item>(), "type", Foods[i]);
            }
            var knife = new GameObject("Knife", typeof(Image), typeof(Button), typeof(AudioSource)).AddComponent<CleanKnifeButton>();
            foreach (var (field, value) in new (string, object)[] { ("mouseSlicer", slicer), ("knifeIcon", Icon), ("knifeMeat", Meat), ("cleanKnifeSound", new AudioClip()) })
            {
                Engine.Serialize(knife, field, value);
            }
            // Both listeners run on one click: the last food type is cleared and the clean sound
            // plays.
            knife.GetComponent<Button>().onClick.AddListener(slicer.RemoveLastFoodType);
            knife.GetComponent<Button>().onClick.AddListener(knife.PlayCleanKnife);
        }

        // Drags the knife upward through x, from below the foods to above them; true when the food
        // there is cut.
        private static bool Cut(int x)
        {
            var slicer = Object.FindObjectOfType<MouseSlicer>();
            // The Item count is taken before the drag; a successful cut lowers it.
            var cuts = Object.FindObjectsOfType<Item>().Length;
            var data = new PointerEventData(EventSystem.current);
            // The drag starts at y 200, below the foods, and climbs to 400, above them.
            Input.mousePosition = new Vector3(x, 200);
            slicer.OnBeginDrag(data);
            // Over several frames, as a player drags: the halves of the last cut slide on meanwhile.
            for (var y = 250; y <= 400; y += 25)
            {
                Input.mousePosition = new Vector3(x, y);
                slicer.OnDrag(data);
                Engine.Step(0.1f);
            }
            slicer.OnEndDrag(data);
            Engine.Step(0.1f);
            return Object.FindObjectsOfType<Item>().Length < cuts;
        }

        private static Button Knife()
        {
            return GameObject.Find("Knife").GetComponent<Button>();
        }

        [Fact]
        public void CuttingAllFoodsWinsAndCuttingAnotherTypeWithAnUncleanedKnifeFails()
        {
            using (var scene = new MissionScene())
            {
                const string mission = "SliceGame.PreventCrossContamination.1";
                scene.Start(mission, Build);
                scene.Play();
                // Food0 spans 150–250 and Food1 spans 350–450, so x 300 passes through the gap
                // between them.
                Assert.False(Cut(300));
                Assert.True(Cut(200));
                // After meat is cut, the knife becomes tappable and shows the Meat sprite.
                Assert.Equal((true, Meat), (Knife().interactable, Knife().image.sprite));
                // The second meat needs no cleaning because it is the same type.
                Assert.True(Cut(400));
                MissionScene.Click(Knife());
                // Cleaning resets the knife to its clean sprite and makes it untappable.
                Assert.Equal((false, Icon), (Knife().interactable, Knife().image.sprite));
                Assert.True(Cut(600));
                MissionScene.Click(Knife());
                // The vegetable was cut before, so the knife is cleaned again ahead of the fish.
                Assert.True(Cut(800));
                Assert.Equal(GlobalGameState.Game, scene.Game.GlobalGameState);
                // Food4 is fish like Food3, and cutting this last food wins.
                Assert.True(Cut(1000));
                Assert.Equal(GlobalGameState.Score, scene.Game.GlobalGameState);
                scene.Continue();

                scene.Start(mission, Build);
                scene.Play();
                Assert.True(Cut(400));
                // Cutting the vegetable right after the meat, without cleaning, fails the run.
                Assert.True(Cut(600));
                Assert.Equal(GlobalGameState.Failed, scene.Game.GlobalGameState);
                scene.Continue();

                scene.AssertStored(921, MissionResult.Completed, MissionResult.Failed);
            }
        }
    }
}
