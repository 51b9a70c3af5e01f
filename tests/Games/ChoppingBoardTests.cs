/*
 * Builds a chopping-board mission scene by hand and plays it through the mission harness. It
 * checks that food dropped on boards of its own colour wins, that a wrong board fails, and that
 * the colour range and drop rules follow difficulty. Build wires one board, and one coloured child
 * image on the food prefab, for each FoodType, serialising each under the lowercased type name; it
 * then hands the prefab and the board list to the spawner. The helpers find the waiting food by
 * its position at the spawner, read its colour from its one active child, and replay a drag
 * through the item's own drag handlers.
 */
using System;
using System.Linq;
using ChoppingBoard;
using GlobalGameScripts;
using Torrotec.Framework;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using Zenject;
using Object = UnityEngine.Object;

namespace Game.Tests.Games
{
    // Five coloured boards in a row (shuffled by the scene) and the food to chop below them, shown
    // in its colour; the player drags it onto the board of that colour.
    public class ChoppingBoardTests
    {
        /// <summary>
        /// Mission name passed to every scene start in this class.
        /// </summary>
        private const string Boards = "DragAndDrop.ChoppingBoard.1";
        /// <summary>
        /// Set again by Build on every scene start, so Food and Board always look in the latest
        /// scene.
        /// </summary>
        private Transform boards, spawner;

        private void Build(SceneContext context)
        {
            // The installer goes on the scene context so Zenject runs it when the scene is set up.
            context.Installers.Add(MissionScene.Add<ChoppingBoard.GameInstaller>("Installer", null));
            boards = MissionScene.Add<ShowChoppingBoards>("Boards", null).transform;
            var prefab = Engine.Prefab("Food", typeof(ChoppingBoardItem));
            // One entry per FoodType value, in enum order; the index places each board 300 units
            // right of the one before on the same row, so five boards span x 0 to 1200.
            var places = ((ChoppingBoardItem.FoodType[])Enum.GetValues(typeof(ChoppingBoardItem.FoodType))).Select((type, i) =>
            {
                var board = MissionScene.Add<Image>(type.ToString(), boards).transform;
                board.localPosition = new Vector3(300 * i, 500);
                // The board is serialised into the board view under the lowercased type name, so a
                // type Red fills the field "red"; the same key names the food's coloured image
                // below, which keeps view, food and type lined up.
                Engine.Serialize(boards.GetComponent<ShowChoppingBoards>(), type.ToString().ToLower(), board.gameObject);
                Engine.Serialize(prefab.GetComponent<ChoppingBoardItem>(), type.ToString().ToLower(), MissionScene.Add<Image>(type.ToString(), prefab.transform).gameObject);
                // Each board pairs its type with its transform, and these pairs are what the
                // spawner receives as its board list.
                return new Choppingboard { Type = type, Transform = board };
            }).ToArray();
            spawner = MissionScene.Add<ItemSpawner>("Spawner", null, ("choppingBoardItem", prefab.GetComponent<ChoppingBoardItem>()), ("choppingboards", places)).transform;
        }

        // The food waiting at the start.
        private ChoppingBoardItem Food()
        {
            // Single throws if no food, or more than one, sits exactly at the spawner, so this
            // works only while one item waits there; food that has been dropped elsewhere or has
            // faded away is skipped.
            return Object.FindObjectsOfType<ChoppingBoardItem>().Single(f => f.transform.position == spawner.position);
        }

        private static string Colour(ChoppingBoardItem food)
        {
            // The colour is the name of the one active child image, which Build named after its
            // FoodType; Single throws if none or several are active.
            return food.transform.Cast<Transform>().Single(c => c.gameObject.activeSelf).name;
        }

        /// <summary>
        /// Replays a drag without the input system: begin, then for each path point move the mouse
        /// there and call OnDrag, then end, so the last point is where the food is dropped.
        /// </summary>
        private static void Drag(ChoppingBoardItem food, params Vector3[] path)
        {
            var pointer = new PointerEventData(EventSystem.current);
            food.OnBeginDrag(pointer);
            foreach (var point in path)
            {
                Input.mousePosition = point;
                food.OnDrag(pointer);
            }
            food.OnEndDrag(pointer);
            // A zero-length step runs a frame so the results of the drop are visible to the
            // asserts that follow.
            Engine.Step(0);
        }

        /// <summary>
        /// Find searches only the direct children of the board row, which Build named after the
        /// food types.
        /// </summary>
        private Vector3 Board(string colour)
        {
            return boards.Find(colour).position;
        }

        [Fact]
        public void EnoughFoodOnTheRightBoardsWinsAndAWrongBoardFails()
        {
            using (var scene = new MissionScene())
            {
                scene.Start(Boards, Build);
                scene.Play();
                scene.Seconds(6);
                // Five right drops are expected to finish the game; before each one the game must
                // still be running, and each drop takes the food that has just appeared at the
                // spawner.
                for (var i = 0; i < 5; i++)
                {
                    Assert.Equal(GlobalGameState.Game, scene.Game.GlobalGameState);
                    var food = Food();
                    Drag(food, Board(Colour(food)));
                }
                Assert.Equal(GlobalGameState.Score, scene.Game.GlobalGameState);
                scene.Seconds(2);
                scene.Continue();

                // A second run in the same harness builds a fresh scene, where one drop on a board
                // of another colour ends the game as failed.
                scene.Start(Boards, Build);
                scene.Play();
                // Red food goes to Green and any other colour goes to Red, so the chosen board
                // never matches the food.
                Drag(Food(), Board(Colour(Food()) == "Red" ? "Green" : "Red"));
                Assert.Equal(GlobalGameState.Failed, scene.Game.GlobalGameState);
                scene.Continue();
                // Both runs are expected among the stored results, the win first.
                scene.AssertStored(900, MissionResult.Completed, MissionResult.Failed);
            }
        }

        // Food comes in two colours at the lowest difficulty, in all five at the highest; dropped away
        // from the boards it slides back; it counts on the first board it comes within 100 of, once,
        // then fades away.
        [Fact]
        public void FoodColoursGrowWithDifficultyAndFoodCountsOnceOnTheFirstBoardReached()
        {
            using (var scene = new MissionScene())
            {
                scene.Start(Boards, Build);
                // The food is taken before play starts so its type can be rerolled directly.
                var food = Food();
                // Each difficulty gets 50 rerolls, and the distinct colours, sorted, must be only
                // Green and Red at 0 and all five at 3.
                foreach (var (difficulty, colours) in new[] { (0, "Green Red"), (3, "Blue Green Red White Yellow") })
                {
                    scene.Game.SetDifficulty(difficulty);
                    Assert.Equal(colours, string.Join(" ", Enumerable.Range(0, 50).Select(i =>
                    {
                        food.SetRandomType();
                        return Colour(food);
                    }).Distinct().OrderBy(c => c)));
                }
                scene.Play();
                var colour = Colour(food);
                // 101 below the board is just outside the reach of 100, so this drop does not
                // count and the food is expected back at the spawner a second later.
                Drag(food, Board(colour) + new Vector3(0, -101));
                scene.Seconds(1);
                Assert.Equal(spawner.position, food.transform.position);
                // The path first passes 99 below the food's own board, within reach, and then ends
                // on another board; the game still running shows the food counted on its own board
                // and was not failed on the wrong one.
                Drag(food, Board(colour) + new Vector3(0, -99), Board(colour == "Red" ? "Green" : "Red"));
                Assert.Equal(GlobalGameState.Game, scene.Game.GlobalGameState);
                // The counted food is still in the scene beside a new one, two items in all.
                Assert.Equal(2, Object.FindObjectsOfType<ChoppingBoardItem>().Length);
                scene.Seconds(1);
                // Unity's overloaded == treats a destroyed object as null, so this checks that the
                // food is gone a second later.
                Assert.True(food == null);
            }
        }
    }
}
