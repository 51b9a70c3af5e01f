/*
 * Plays the HACCPExplain mission twice in one scene: first a winning run, then a failing run, and
 * finally checks that both results were stored. Build gives each of the two buttons a Choise with
 * a localized text whose key names a step, and adds seven Step objects, each with a "Done" child.
 * Pick finds the button whose key ends in the wanted step, clicks it and advances one frame.
 */
using System.Linq;
using GlobalGameScripts;
using HACCPExplain;
using Torrotec.Framework;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Zenject;

namespace Game.Tests.Games
{
    // HACCPExplain: the seven HACCP steps are picked in order, each from a pair of buttons.
    public class HACCPExplainTests
    {
        /// <summary>
        /// These names are appended to the key prefix in Pick, giving keys such as
        /// TapGame.HACCPExplain.StepTwo, in the order they must be picked.
        /// </summary>
        private static readonly string[] Steps = { "One", "Two", "Three", "Four", "Five", "Six", "Seven" };

        // The scene: the top and bottom choice buttons and the seven steps of the plan.
        private static void Build(SceneContext context)
        {
            context.Installers.Add(MissionScene.Add<HACCPExplain.GameInstaller>("Installer", null));
            foreach (var top in new[] { true, false })
            {
                var button = MissionScene.Add<Button>(top ? "Top" : "Down", null);
                var choise = MissionScene.Add<Choise>("Choise", button.transform, ("top", top), ("key", MissionScene.Add<LocalizedTextMeshPro>("Text", button.transform)));
                button.onClick.AddListener(choise.Click);
            }
            for (var i = 0; i < 7; i++)
            {
                MissionScene.Add<Step>("Step", null, ("step", i), ("child", new GameObject("Done")));
            }
        }

        // Taps the button showing the step; returns the text it showed.
        private static string Pick(string step)
        {
            // First throws if neither button carries the wanted key, so the test fails whenever
            // the game offers no button for the expected step.
            var text = Object.FindObjectsOfType<Choise>().Select(c => c.transform.parent.GetComponentInChildren<LocalizedTextMeshPro>()).First(t => t.Key == "TapGame.HACCPExplain.Step" + step);
            var shown = text.text;
            MissionScene.Click(text.GetComponentInParent<Button>());
            Engine.Step(0);
            return shown;
        }

        [Fact]
        public void PickingTheSevenStepsInOrderWinsAndAWrongPickFails()
        {
            using (var scene = new MissionScene())
            {
                scene.Start("TapGame.HACCPExplain.1", Build);
                scene.Play();
                Assert.Equal("Conduct a hazard analysis.", Pick("One"));
                // Time passes before the remaining picks, and the loop below checks that the game
                // is still running at each of them.
                scene.Seconds(9);
                foreach (var step in Steps.Skip(1))
                {
                    Assert.Equal(GlobalGameState.Game, scene.Game.GlobalGameState);
                    Pick(step);
                }
                // All seven Done children must be found after the seventh correct pick.
                Assert.Equal(7, Object.FindObjectsOfType<Transform>().Count(t => t.name == "Done"));
                Assert.Equal(GlobalGameState.Score, scene.Game.GlobalGameState);
                Pick("Seven"); // a tap after the win is ignored
                scene.Continue();

                scene.Start("TapGame.HACCPExplain.1", Build);
                scene.Play();
                Pick("One");
                // Substring(25) strips the 25-character prefix TapGame.HACCPExplain.Step, leaving
                // a bare step name, so this picks whichever offered step is not Two.
                Pick(Object.FindObjectsOfType<Choise>().Select(c => c.transform.parent.GetComponentInChildren<LocalizedTextMeshPro>().Key.Substring(25)).First(s => s != "Two"));
                Assert.Equal(GlobalGameState.Failed, scene.Game.GlobalGameState);
                scene.Continue();

                // The results are listed in run order: the win, then the fail.
                scene.AssertStored(800, MissionResult.Completed, MissionResult.Failed);
            }
        }
    }
}
