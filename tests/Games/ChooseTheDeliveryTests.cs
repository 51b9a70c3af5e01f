/*
 * Builds a ChooseTheDelivery mission scene by hand and plays it through MissionScene. Build
 * creates the fresh and frozen signs, four trolleys, the dirt and web objects and a TruckAnimation
 * wired to Accept and Decline buttons, injecting them into serialized fields. Faults recomputes,
 * from what the scene shows, how many of the five acceptance rules a truck breaks, and Judge uses
 * that count to click the right or the wrong button. The first test plays a win and then a failure
 * and checks the stored results; the second restarts sixty trucks per difficulty to check how many
 * faults an unfit truck shows.
 */
using System.Globalization;
using System.Linq;
using ChooseTheDelivery;
using GlobalGameScripts;
using TMPro;
using Torrotec.Framework;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Zenject;

namespace Game.Tests.Games
{
    // A truck at the door: the fresh and the frozen load's signs, four trolleys, dirt and cobwebs.
    // The player accepts a truck only when fresh food is at most 5 °C, frozen at most -18 °C, every
    // trolley good and the truck clean.
    public class ChooseTheDeliveryTests
    {
        private const string Delivery = "FindAndDecide.ChooseTheDelivery.1";
        /// <summary>
        /// Separate instances, so the sprite a sign shows can be told apart by reference.
        /// </summary>
        private static readonly Sprite Cold = new Sprite(), Medium = new Sprite(), Hot = new Sprite();
        private TruckAnimation truck;
        private Animation ani;
        private TruckInside inside;
        private Sign[] signs;
        private Trolly[] trollies;
        private GameObject dirty, web;
        private Button accept, decline;

        private void Build(SceneContext context)
        {
            context.Installers.Add(MissionScene.Add<ChooseTheDelivery.GameInstaller>("Installer", null));
            var root = new GameObject("Truck").transform;
            // Index 0 is the fresh sign and 1 the frozen one; Reading and the TruckInside fields
            // freshDry and cold rely on this order.
            signs = new[] { "Fresh", "Frozen" }.Select(n => MissionScene.Add<Sign>(n, root, ("cold", Cold), ("medium", Medium), ("hot", Hot))).ToArray();
            foreach (var sign in signs)
            {
                Engine.Serialize(sign, "degree", MissionScene.Add<TextMeshProUGUI>("Degree", sign.transform));
                Engine.Serialize(sign, "temperatureSign", MissionScene.Add<Image>("Icon", sign.transform));
            }
            trollies = Enumerable.Range(0, 4).Select(i => MissionScene.Add<Trolly>("Trolly", root)).ToArray();
            foreach (var trolly in trollies)
            {
                Engine.Serialize(trolly, "trollyBad", MissionScene.Add<Image>("Bad", trolly.transform).gameObject);
                Engine.Serialize(trolly, "trollyGood", MissionScene.Add<Image>("Good", trolly.transform).gameObject);
            }
            dirty = new GameObject("Dirt");
            web = new GameObject("Web");
            inside = MissionScene.Add<TruckInside>("Inside", root, ("freshDry", signs[0]), ("cold", signs[1]), ("trollies", trollies), ("dirty", dirty), ("web", web));
            accept = MissionScene.Add<Button>("Accept", root);
            decline = MissionScene.Add<Button>("Decline", root);
            truck = MissionScene.Add<TruckAnimation>("Animation", root, ("ani", ani = root.gameObject.AddComponent<Animation>()), ("accept", accept), ("decline", decline), ("truckInside", inside));
            // Accept gets true for accepting and false for declining the truck.
            accept.onClick.AddListener(() => truck.Accept(true));
            decline.onClick.AddListener(() => truck.Accept(false));
        }

        private float Reading(int sign)
        {
            // Parses the first space-separated word of the sign's text with the invariant culture,
            // so a text beginning "-20 " reads as -20.
            return float.Parse(signs[sign].GetComponentInChildren<TextMeshProUGUI>().text.Split(' ')[0], CultureInfo.InvariantCulture);
        }

        private int Faults()
        {
            // One point per broken rule, 0 to 5: fresh 7, frozen -20, all trolleys good and only
            // the dirt shown give 2.
            return (Reading(0) > 5 ? 1 : 0) + (Reading(1) > -18 ? 1 : 0) + (trollies.Any(t => !t.transform.Find("Good").gameObject.activeSelf) ? 1 : 0)
                + (dirty.activeSelf ? 1 : 0) + (web.activeSelf ? 1 : 0);
        }

        // The truck drives in; its clip's end shows the buttons; the player judges it.
        private void Judge(bool right)
        {
            // Before the clip's end the animation is still playing and Accept is hidden.
            Assert.Equal((true, false), (ani.isPlaying, accept.gameObject.activeSelf));
            truck.ShowButton();
            // Accepting a fault-free truck or declining a faulty one is the right call; right
            // false swaps the button.
            MissionScene.Click((Faults() == 0) == right ? accept : decline);
        }

        [Fact]
        public void ThreeRightCallsWinAndAWrongOneFails()
        {
            using (var scene = new MissionScene())
            {
                scene.Start(Delivery, Build);
                scene.Play();
                scene.Seconds(6);
                for (var i = 0; i < 3; i++)
                {
                    // The state stays Game through the first three calls and turns to Score after
                    // the third.
                    Assert.Equal(GlobalGameState.Game, scene.Game.GlobalGameState);
                    Judge(true);
                }
                Assert.Equal(GlobalGameState.Score, scene.Game.GlobalGameState);
                scene.Seconds(2);
                scene.Continue();

                scene.Start(Delivery, Build);
                scene.Play();
                // A single wrong call on the replayed mission ends it as Failed.
                Judge(false);
                Assert.Equal(GlobalGameState.Failed, scene.Game.GlobalGameState);
                scene.Continue();
                // Both plays must be stored, the win first and the failure second.
                scene.AssertStored(900, MissionResult.Completed, MissionResult.Failed);
            }
        }

        // An unfit truck shows at least one fault, each check failing with chance 1 in difficulty + 1;
        // the signs show a reading below 0 °C as cold, up to 15 °C as medium, above as hot.
        [Fact]
        public void AnUnfitTrucksChecksFailByDifficulty()
        {
            using (var scene = new MissionScene())
            {
                scene.Start(Delivery, Build);
                // At difficulty 0 each check fails with chance 1 in 1, so every unfit truck shows
                // all five faults; at 3 the chance is 1 in 4, and among sixty trucks the fewest
                // faults is expected to be one.
                foreach (var (difficulty, fewestFaults) in new[] { (0, 5), (3, 1) })
                {
                    scene.Game.SetDifficulty(difficulty);
                    var faults = Enumerable.Range(0, 60).Select(i =>
                    {
                        // Restart draws a new truck; TruckFine must agree with the count of faults
                        // the scene shows.
                        inside.Restart();
                        Assert.Equal(inside.TruckFine, Faults() == 0);
                        for (var s = 0; s < 2; s++)
                        {
                            // A reading of -18 shows Cold, 15 shows Medium and 16 shows Hot.
                            Assert.Equal(Reading(s) < 0 ? Cold : Reading(s) > 15 ? Hot : Medium, signs[s].GetComponentInChildren<Image>().sprite);
                        }
                        return Faults();
                    }).Where(f => f > 0);
                    Assert.Equal(fewestFaults, faults.Min());
                }
            }
        }
    }
}
