/*
 * Runs the shared game frame through a minimal CleaningKitchen scene to check what every mini-game
 * goes through: countdown, timer, wrong-tap feedback, scoring and stars, the pause menu and the
 * console commands. BuildKitchen sets up two correct bubbles, Wash then Dry, under a shaking
 * canvas, with no false bubbles and an empty order strip. Tap clicks a bubble by key and steps a
 * frame. CommandSets pulls the command set names out of the console's Help output, so the tests
 * can see which sets are registered while a game runs and after it ends.
 */
using System.Linq;
using System.Text.RegularExpressions;
using GlobalGameScripts;
using Torrotec.Framework;
using Torrotec.Framework.Controllers;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Zenject;

namespace Game.Tests.Games
{
    // The frame every mini-game runs in, played through CleaningKitchen: tap the bubbles in order.
    public class GameFrameTests
    {
        private const string Kitchen = "TapGame.CleaningKitchen.1";

        // The CleaningKitchen scene: the bubbles "Wash" then "Dry" to tap, on a canvas that shakes.
        private static void BuildKitchen(SceneContext context)
        {
            var prefab = Engine.Prefab("Bubble", typeof(Image), typeof(Button), typeof(Bubble));
            Engine.Serialize(prefab.GetComponent<Bubble>(), "description", MissionScene.Add<LocalizedTextMeshPro>("Text", prefab.transform));
            prefab.GetComponent<Button>().onClick.AddListener(prefab.GetComponent<Bubble>().Pressed);
            context.Installers.Add(MissionScene.Add<CleaningKitchen.GameInstaller>("Installer", null, ("bubblePrefab", prefab.GetComponent<Bubble>())));
            // The canvas is given a shake amount of 10, a decrease factor of 5 and a speed of 100.
            var canvas = MissionScene.Add<CanvasShaker>("Canvas", null, ("ShakeAmount", 10f), ("DecreaseFactor", 5f), ("Speed", 100f)).transform;
            // With an empty false list and order strip, the scene holds only the two steps.
            MissionScene.Add<BubbleSpawner>("Bubbles", canvas, ("rectTransfrom", new GameObject("Area", typeof(RectTransform)).transform),
                ("correctBubbleParameters", new[] { new Bubble.Parameters { DescriptionKey = "Wash" }, new Bubble.Parameters { DescriptionKey = "Dry" } }),
                ("falseBubbleParameters", new Bubble.Parameters[0]), ("bubbleOrder", MissionScene.Add<BubbleOrder>("Order", canvas, ("bubbles", new SmallBubble[0]))));
        }

        private static void Tap(string key)
        {
            MissionScene.Click(Object.FindObjectsOfType<Bubble>().First(b => b.State.DescriptionKey == key).GetComponent<Button>());
            // A zero step lets the game react to the tap before the test reads anything back.
            Engine.Step(0);
        }

        [Fact]
        public void AWonGameShowsItsStarsStoresTheScoreAndBringsTheMenusBack()
        {
            using (var scene = new MissionScene())
            {
                scene.Start(Kitchen, BuildKitchen);
                // Played as scene.Play does; the countdown speaks the number it shows: three, two, one.
                var number = scene.StartButton.transform.parent.GetComponentInChildren<GameFeedback.CountNumber>(true);
                var clips = new[] { new AudioClip(), new AudioClip(), new AudioClip() };
                // Each count sound is set on the countdown number under its own field; the calls
                // nest because Serialize returns the object it changed.
                Engine.Serialize(Engine.Serialize(Engine.Serialize(number, "CountDownThree", clips[0]), "CountDownTwo", clips[1]), "CountDownOne", clips[2]);
                MissionScene.Click(scene.StartButton);
                // After each second the number should be playing the clip for the count it shows,
                // and DeductNumber moves it on to the next count.
                foreach (var clip in clips)
                {
                    scene.Seconds(1);
                    Assert.Same(clip, number.GetComponent<AudioSource>().clip);
                    number.DeductNumber();
                }
                scene.Seconds(7.75f);
                Tap("Dry");
                // 45 seconds of play less the 7.75 waited, less one second for the out-of-order
                // Dry tap, leaves 36.25.
                Assert.Equal(36.25f, scene.Game.RemainingTime);
                scene.Seconds(0.25f);
                // The wrong tap moves the canvas off its origin.
                Assert.NotEqual(Vector3.zero, Object.FindObjectOfType<CanvasShaker>().transform.localPosition);
                var text = scene.Texts.GetComponentInChildren<LocalizedTextMeshPro>();
                // The feedback text shows the tapped key in red.
                Assert.Equal(("Dry", Color.red), (text.Key, text.faceColor));
                // With no clip for the wrong tap, a warning is logged.
                Assert.Contains("Warning: AudioClip not found.", scene.Logs);

                Tap("Wash");
                Tap("Dry");
                scene.Seconds(2);
                Assert.Equal("800", scene.Score.text);
                Assert.Equal(new[] { false, true, false }, scene.Stars.Select(s => s.activeSelf));
                scene.Continue();

                // The win's score is stored as the player's high score for this mission.
                Assert.Equal(800, scene.Resolve<IScoreService>().PlayerHighScore(scene.Mission, scene.User).Score);
                Assert.Equal(new[] { MissionResult.Completed }, scene.Results());
                Assert.True(scene.Run.IsLoaded(scene.Run.Scenes.MainMenuScene));
                // The main menu is loaded again and both the mission scene and the feedback scene
                // are unloaded.
                Assert.False(scene.Run.IsLoaded(scene.Mission.MainSceneName) || scene.Run.IsLoaded("GameFeedback"));
            }
        }

        [Fact]
        public void RunningOutOfTimeFailsTheGameAndLaterTapsChangeNothing()
        {
            using (var scene = new MissionScene())
            {
                // With sound effects off, no audio warning is logged, which is checked further
                // down.
                scene.Resolve<IGamePreferenceService>().GetGamePreferences().SetBool("SoundEffects", false);
                scene.Start(Kitchen, BuildKitchen);
                scene.Play();
                scene.Seconds(35);
                // After 35 of the 45 seconds, the clock shows 10 and its bar is red.
                Assert.Equal((10f, Color.red), (scene.Clock.value, scene.ClockBar.color));
                scene.Seconds(10);
                Assert.Equal(GlobalGameState.Failed, scene.Game.GlobalGameState);

                // Taps after the failure leave the game failed.
                Tap("Wash");
                Tap("Dry");
                Assert.Equal(GlobalGameState.Failed, scene.Game.GlobalGameState);
                Assert.DoesNotContain("Warning: AudioClip not found.", scene.Logs);
                scene.Continue();

                Assert.Equal(new[] { MissionResult.Failed }, scene.Results());
                // A failed run stores no high score.
                Assert.Null(scene.Resolve<IScoreService>().PlayerHighScore(scene.Mission, scene.User));
            }
        }

        [Fact]
        public void PauseMenuContinuesRestartsOrEndsAndTheMissionStartsAgain()
        {
            using (var scene = new MissionScene())
            {
                scene.Start(Kitchen, BuildKitchen);
                scene.Play();
                var time = scene.Game.RemainingTime;
                scene.Pause("Continue", () =>
                {
                    // While the pause menu is open, three seconds pass without the remaining time
                    // changing.
                    scene.Seconds(3);
                    Assert.Equal(time, scene.Game.RemainingTime);
                });
                scene.Seconds(1);
                Assert.Equal(GlobalGameState.Game, scene.Game.GlobalGameState);
                // At least one second runs once play continues.
                Assert.True(scene.Game.RemainingTime <= time - 1);

                scene.Pause("Restart");
                Assert.Equal(GlobalGameState.Countdown, scene.Game.GlobalGameState);
                // During a game the console lists the two game command sets beside the global
                // ones.
                Assert.Equal(new[] { "GameCommand", "Global", "GlobalGameCommand", "Mission", "Session", "User" }, CommandSets(scene.Run));
                Assert.Equal("Time is stopped at 45.00 seconds", scene.Run.Type("GlobalGameCommand.ToggleTime"));

                var ended = 0;
                // The handler is static, so it counts every mission end raised from here on.
                GameMenuController.OnEndMission += (s, e) => ended++;
                scene.Play();
                scene.Pause("End");
                Assert.Equal(1, ended);
                // Once the mission has ended, the game command sets are gone from the console.
                Assert.Equal(new[] { "Global", "Mission", "Session", "User" }, CommandSets(scene.Run));
                // Both the restarted attempt and the ended one are stored as aborted.
                Assert.Equal(new[] { MissionResult.Aborted, MissionResult.Aborted }, scene.Results());
                Assert.True(scene.Run.IsLoaded(scene.Run.Scenes.MissionSelectionScene));

                // The same mission starts and plays again after being ended.
                scene.Start(Kitchen, BuildKitchen);
                scene.Play();
                Assert.Equal(GlobalGameState.Game, scene.Game.GlobalGameState);
            }
        }

        // The command sets that the console's Help lists.
        private static string[] CommandSets(GameRun run)
        {
            // Each Help line "- Help Name" yields the set name; the names come out in Help's own
            // order.
            return Regex.Matches(run.Type("Help"), @"- Help (\w+)").Select(m => m.Groups[1].Value).ToArray();
        }

        [Fact]
        public void ConsoleCommandsSteerTheRunningGameUntilItEnds()
        {
            using (var scene = new MissionScene())
            {
                scene.Start(Kitchen, BuildKitchen);
                var run = scene.Run;
                Assert.Equal("Yo", run.Type("GameCommand.Yo"));
                // Difficulty can still be changed during the countdown.
                Assert.Equal("Difficulty was 0, is now 2", run.Type("GlobalGameCommand.SetDifficulty 2"));
                Assert.Equal("Time is stopped at 45.00 seconds", run.Type("GlobalGameCommand.ToggleTime"));
                // The starting time is set to 20 before play.
                Assert.Equal("Set starting time of the scneario to 20.00 seconds", run.Type("GlobalGameCommand.IncreaseStartingTime 20"));
                scene.Play();
                Tap("Dry");
                Assert.Equal("Added 1.00 seconds to the scanario", run.Type("GlobalGameCommand.AddTime 5"));
                // Once play has started, difficulty can no longer be set.
                Assert.Equal("Difficulty can only be set during the countdown!", run.Type("GlobalGameCommand.SetDifficulty 1"));
                // Ending the scenario with true is expected to bring the game to Score.
                Assert.Equal("Scenario ended at 20.00 seconds", run.Type("GlobalGameCommand.EndScenario true"));

                Assert.Equal(GlobalGameState.Score, scene.Game.GlobalGameState);
                // After the game ends, its commands are no longer found.
                Assert.Equal("Command not found.", run.Type("GameCommand.Yo"));
                Assert.Equal("Command not found.", run.Type("GlobalGameCommand.ToggleTime"));
            }
        }
    }
}
