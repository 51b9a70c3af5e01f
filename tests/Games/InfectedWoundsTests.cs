/*
 * Plays the InfectedWounds mission twice: an easy run answered right, then a difficulty-3 run with
 * one wrong answer. Build makes one Remedy button per remedy type, parked off screen, plus five
 * points at x 500 and one WoundedOrSick case per type, each tied to its right remedy. Answer waits
 * for the remedies to slide onto the points, reads the single case shown, and clicks a remedy that
 * matches it or one that does not.
 */
using System;
using System.Linq;
using GlobalGameScripts;
using InfectedWounds;
using Torrotec.Framework;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Zenject;

namespace Game.Tests.Games
{
    // InfectedWounds: for each case shown (a wound on a hand, an illness on the chef) the player
    // picks the right remedy among the ones that slide in.
    public class InfectedWoundsTests
    {
        /// <summary>
        /// This array is indexed by the WoundedOrSickType value; two cases share SeeDoctor.
        /// </summary>
        private static readonly RemedyType[] Answers = { RemedyType.WaterproofPlaster, RemedyType.Bandage, RemedyType.SeeDoctor,
            RemedyType.Glove, RemedyType.StayHome, RemedyType.ReportToManager, RemedyType.SeeDoctor };

        // The scene: a remedy button per remedy type off screen, five points they slide to, and a
        // case per type with its right remedy.
        private static void Build(SceneContext context)
        {
            context.Installers.Add(MissionScene.Add<InfectedWounds.GameInstaller>("Installer", null));
            var remedies = Enum.GetValues(typeof(RemedyType)).Cast<RemedyType>().Select(type =>
            {
                var button = MissionScene.Add<Button>(type.ToString(), null);
                // Every remedy starts at x -2000, so only those that have slid onto a point at x
                // 500 count as offered.
                button.transform.localPosition = new Vector3(-2000, 0);
                // Serialize returns the component it fills, so Select can be bound directly to the
                // click.
                button.onClick.AddListener(Engine.Serialize(button.gameObject.AddComponent<Remedy>(), "type", type).Select);
                return button.GetComponent<Remedy>();
            }).ToArray();
            var points = Enumerable.Range(1, 5).Select(i => new GameObject("Point").transform).ToArray();
            // The points sit at x 500, with y running 100, 200, …, 500.
            Array.ForEach(points, p => p.localPosition = new Vector3(500, Array.IndexOf(points, p) * 100 + 100));
            var holder = MissionScene.Add<RemedyHolder>("Remedies", null, ("remedies", remedies), ("pointHolder", MissionScene.Add<PointsHolder>("Points", null, ("points", points))));
            var cases = Enum.GetValues(typeof(WoundedOrSickType)).Cast<WoundedOrSickType>().Select(type => MissionScene.Add<WoundedOrSick>(type.ToString(), null, ("type", type),
                ("group", type < WoundedOrSickType.Diarrhoea ? WoundedOrSickGroup.Hand : WoundedOrSickGroup.Chef), ("remedy", remedies[(int)Answers[(int)type]]))).ToArray();
            MissionScene.Add<WoundedOrSickHolder>("Cases", null, ("woundedOrSickObjects", cases), ("remedyHolder", holder), ("hand", new GameObject("Hand")), ("chef", new GameObject("Chef")));
        }

        // Waits for the remedies to slide in; answers the case shown right or with a decoy and
        // returns how many remedies were offered.
        private static int Answer(MissionScene scene, bool right)
        {
            // 1.25 seconds lets the offered remedies reach their points.
            scene.Seconds(1.25f);
            // The exact comparison with 500 counts only remedies that have fully arrived.
            var shown = UnityEngine.Object.FindObjectsOfType<Remedy>().Where(r => r.transform.localPosition.x == 500).ToArray();
            var ws = UnityEngine.Object.FindObjectsOfType<WoundedOrSick>().Single();
            // The Hand object must be findable exactly when a hand case is shown.
            Assert.Equal(ws.Group == WoundedOrSickGroup.Hand, GameObject.Find("Hand") != null);
            // With right false, this clicks the first offered remedy whose type differs from the
            // case's remedy.
            MissionScene.Click(shown.First(r => (r.Type == ws.Remedy.Type) == right).GetComponent<Button>());
            return shown.Length;
        }

        [Fact]
        public void RightRemediesForEveryCaseWinAndOneWrongFailsAtTheEnd()
        {
            using (var scene = new MissionScene())
            {
                scene.Start("TapGame.InfectedWounds.1", Build);
                scene.Play();
                for (var i = 0; i < 3; i++)
                {
                    // The easy run has three cases, each offering two remedies.
                    Assert.Equal(2, Answer(scene, true));
                }
                Assert.Equal(GlobalGameState.Score, scene.Game.GlobalGameState);
                scene.Continue();

                scene.Start("TapGame.InfectedWounds.1", Build);
                // The difficulty is set through the console before Play, which gives six cases of
                // five remedies each.
                scene.Run.Type("GlobalGameCommand.SetDifficulty 3");
                scene.Play();
                for (var i = 0; i < 6; i++)
                {
                    Assert.Equal(GlobalGameState.Game, scene.Game.GlobalGameState);
                    // The third answer is wrong, yet the game keeps running until all six cases
                    // are answered.
                    Assert.Equal(5, Answer(scene, i != 2));
                }
                Assert.Equal(GlobalGameState.Failed, scene.Game.GlobalGameState);
                scene.Continue();

                scene.AssertStored(916, MissionResult.Completed, MissionResult.Failed);
            }
        }
    }
}
