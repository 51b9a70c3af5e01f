/*
 * Plays the HandlingStorage mission twice, first letting the time run out with products misplaced,
 * then sorting every product. Build seeds Random, fills a CleaningMaterial prefab's serialized
 * fields and adds four shelves of snap points. Drag replays one begin/drag/end pointer sequence
 * and waits for the product to settle. Free and Misplaced query the live scene each time they are
 * called, so their results follow every move made before.
 */
using System.Linq;
using GlobalGameScripts;
using HandlingStorage;
using Torrotec.Framework;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using Zenject;

namespace Game.Tests.Games
{
    // HandlingStorage: cleaning products start on random shelves and are dragged onto a shelf of
    // their own type (acidic, alkaline, neutral).
    public class HandlingStorageTests
    {
        // The scene: four shelves of eight slots (acidic, alkaline, neutral, acidic) and the
        // product prefab with its image and its wrong-shelf mark.
        private static void Build(SceneContext context)
        {
            // A fixed seed makes the random starting shelves repeat, which keeps products[0],
            // Misplaced()[0] and the product count asserted below stable.
            Random.InitState(1);
            context.Installers.Add(MissionScene.Add<HandlingStorage.GameInstaller>("Installer", null));
            var prefab = Engine.Prefab("Product", typeof(CleaningMaterial));
            var image = new GameObject("Image", typeof(RectTransform), typeof(Image));
            var wrong = new GameObject("Wrong");
            image.transform.SetParent(prefab.transform, false);
            wrong.transform.SetParent(prefab.transform, false);
            // Every sprite array holds one sprite, so a product of any type has an image to show.
            foreach (var (field, value) in new (string, object)[] { ("image", image.GetComponent<Image>()), ("falseImage", wrong),
                ("acidicSprites", new[] { new Sprite() }), ("alkalineSprites", new[] { new Sprite() }), ("neutralSprites", new[] { new Sprite() }) })
            {
                Engine.Serialize(prefab.GetComponent<CleaningMaterial>(), field, value);
            }
            MissionScene.Add<CleaningMaterialContainer>("Products", null, ("cleaningMaterialPrefab", prefab.GetComponent<CleaningMaterial>()));
            for (var shelf = 0; shelf < 4; shelf++)
            {
                // Slot x is index * 100 and y is shelf * 200 + 100; for example, slot 3 of shelf 2
                // sits at (300, 500).
                var slots = Enumerable.Range(0, 8).Select(i => new SnapPoint { Transform = new GameObject("Slot").transform }).ToArray();
                foreach (var slot in slots)
                {
                    slot.Transform.position = new Vector3(System.Array.IndexOf(slots, slot) * 100, shelf * 200 + 100);
                }
                // shelf % 3 gives the types 0, 1, 2, 0 in enum order, so the first type has two
                // shelves.
                MissionScene.Add<Shelf>("Shelf", null, ("cleaningType", (CleaningType)(shelf % 3)), ("snapPoints", slots));
            }
        }

        // Drags the product to a slot (to a free one of a shelf of the given type) and lets it go;
        // returns where it settles.
        private static Vector3 Drag(CleaningMaterial product, Vector3 to)
        {
            var pointer = new PointerEventData(EventSystem.current);
            product.OnBeginDrag(pointer);
            // The pointer ends 60 units above the target, yet the assertions expect the product to
            // settle on the slot's exact position.
            Input.mousePosition = to + Vector3.up * 60;
            product.OnDrag(pointer);
            product.OnEndDrag(pointer);
            // A quarter second lets the product glide to its resting place before its position is
            // read.
            Engine.Step(0.25f);
            return product.transform.position;
        }

        private static Vector3 Free(CleaningType type)
        {
            // Returns the first unoccupied slot on shelves of that type; First throws when every
            // such slot is taken.
            return Object.FindObjectsOfType<Shelf>().Where(s => s.CleaningType == type).SelectMany(s => s.SnapPoints).First(p => !p.Occupied).Transform.position;
        }

        private static CleaningMaterial[] Misplaced()
        {
            return Object.FindObjectsOfType<CleaningMaterial>().Where(p => !p.CheckIfCorrect()).ToArray();
        }

        [Fact]
        public void EveryProductOnItsShelfWinsAndTheTimeRunningOutFails()
        {
            using (var scene = new MissionScene())
            {
                scene.Start("PlaceAndStore.HandlingStorage.1", Build);
                scene.Play();
                var products = Object.FindObjectsOfType<CleaningMaterial>();
                // Seven products start out across the 32 slots with this seed.
                Assert.Equal(7, products.Length);
                // A product let go over an occupied slot glides back to its own.
                var home = products[0].transform.position;
                // products[1] sits in an occupied slot, so the drop is refused.
                Assert.Equal(home, Drag(products[0], products[1].transform.position));
                var to = Free(Misplaced()[0].CleaningType);
                Assert.Equal(to, Drag(Misplaced()[0], to));
                // Sixty seconds pass with products still misplaced, which ends the run failed.
                scene.Seconds(60);
                Assert.Equal(GlobalGameState.Failed, scene.Game.GlobalGameState);
                Assert.NotEmpty(Misplaced());
                // Each product's Wrong mark must be active exactly when that product is on a wrong
                // shelf.
                Assert.All(products, p => Assert.Equal(!p.CheckIfCorrect(), p.transform.Find("Wrong").gameObject.activeSelf));
                scene.Continue();

                scene.Start("PlaceAndStore.HandlingStorage.1", Build);
                scene.Play();
                // Time is spent before sorting starts, and the run must still be won afterwards.
                scene.Seconds(6);
                // Misplaced() is taken once as a snapshot, and each product in it goes to the
                // first free slot of its own type.
                foreach (var product in Misplaced())
                {
                    Assert.Equal(GlobalGameState.Game, scene.Game.GlobalGameState);
                    var slot = Free(product.CleaningType);
                    Assert.Equal(slot, Drag(product, slot));
                }
                Assert.Equal(GlobalGameState.Score, scene.Game.GlobalGameState);
                scene.Continue();

                scene.AssertStored(883, MissionResult.Failed, MissionResult.Completed);
            }
        }
    }
}
