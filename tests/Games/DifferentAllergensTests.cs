/*
 * Builds the allergen scene with a fixed random seed, so the dish names come in a known order. It
 * then checks that tapping every dish with allergens wins and that tapping one without fails.
 * Build makes two groups of two dishes, each dish a button that calls its Click. Names reads the
 * name texts in the order the scene returns the dishes, and Tap clicks the button above a name.
 */
using System.Linq;
using DifferentAllergens;
using GlobalGameScripts;
using Torrotec.Framework;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Zenject;

namespace Game.Tests.Games
{
    // DifferentAllergens: two groups of two dishes; the player taps the dishes with allergens.
    public class DifferentAllergensTests
    {
        // The scene: each dish a button with its name and its empty, right and wrong marks.
        private static void Build(SceneContext context)
        {
            // The fixed seed makes the dish choice repeatable, and the expected names below depend
            // on it.
            Random.InitState(3);
            context.Installers.Add(MissionScene.Add<DifferentAllergens.GameInstaller>("Installer", null));
            for (var group = 1; group <= 2; group++)
            {
                var dishes = Enumerable.Range(0, 2).Select(i =>
                {
                    var button = MissionScene.Add<Button>("Dish", null);
                    var dish = MissionScene.Add<Dish>("Dish", button.transform, ("dishName", MissionScene.Add<LocalizedTextMeshPro>("Name", button.transform)),
                        ("empty", new GameObject("Empty")), ("correct", new GameObject("Right")), ("notCorrect", new GameObject("Wrong")));
                    button.onClick.AddListener(dish.Click);
                    return dish;
                }).ToArray();
                // The groups get the indices 1 and 2.
                MissionScene.Add<DishGroup>("Group", null, ("groupIndex", group), ("dishes", dishes));
            }
        }

        // The dish names shown, in scene order, and a tap on the named dish.
        private static LocalizedTextMeshPro[] Names()
        {
            // Each dish sits under its button, so its name text is found from the parent.
            return Object.FindObjectsOfType<Dish>().Select(d => d.transform.parent.GetComponentInChildren<LocalizedTextMeshPro>()).ToArray();
        }

        private static void Tap(LocalizedTextMeshPro name)
        {
            MissionScene.Click(name.GetComponentInParent<Button>());
        }

        [Fact]
        public void TappingEveryDishWithAllergensWinsAndADishWithoutFails()
        {
            using (var scene = new MissionScene())
            {
                scene.Start("TapGame.DifferentAllergens.1", Build);
                scene.Play();
                var names = Names();
                Assert.Equal(new[] { "Prawn cocktail", "Grilled chicken with rice", "Fresh fruit salad", "Satay chicken with peanut sauce" }, names.Select(n => n.text));
                Tap(names[0]);
                // Tapping the same dish a second time still leaves the game running.
                Tap(names[0]);
                Assert.Equal(GlobalGameState.Game, scene.Game.GlobalGameState);
                Tap(names[3]);
                Assert.Equal(GlobalGameState.Score, scene.Game.GlobalGameState);
                scene.Continue();

                scene.Start("TapGame.DifferentAllergens.1", Build);
                scene.Play();
                // The names are read again because this is a new scene.
                Tap(Names()[0]);
                Tap(Names()[1]);
                Assert.Equal(GlobalGameState.Failed, scene.Game.GlobalGameState);
                // The failing tap shows a Wrong mark in the scene.
                Assert.True(GameObject.Find("Wrong") != null);
                scene.Continue();

                // Both runs are expected among the stored results, the win first.
                scene.AssertStored(1000, MissionResult.Completed, MissionResult.Failed);
            }
        }
    }
}
