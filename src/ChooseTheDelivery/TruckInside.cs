/*
 * Builds a random truck for inspection. Restart decides whether the truck is fine, then sets the
 * two temperature signs, the trolleys, and the dirt and web markers to agree with that choice.
 * TruckAnimation reads TruckFine to score the answer and calls Restart for each new truck.
 */
using GlobalGameScripts;
using System;
using System.Linq;
using UnityEngine;
using Zenject;

namespace ChooseTheDelivery
{
    public class TruckInside : MonoBehaviour
    {
        [SerializeField]
        private Sign freshDry;
        [SerializeField]
        private Sign cold;
        [SerializeField]
        private Trolly[] trollies;
        [SerializeField]
        private GameObject dirty;
        [SerializeField]
        private GameObject web;

        [Inject]
        private IGlobalGameController globalGameController;

        private bool truckFine;
        public bool TruckFine { get { return truckFine; } }

        private void Start()
        {
            Restart();
        }

        public void Restart()
        {
            // With integer bounds the upper bound is excluded, so this yields 0 or 1 and a fine
            // truck half the time.
            truckFine = UnityEngine.Random.Range(0, 2) == 0 ? false : true;

            int amountCorrect = globalGameController.Difficulty;
            bool correctFreshDry = true;
            bool correctCold = true;
            bool correctTrollyStatus = true;
            bool correctDirty = true;
            bool correctWeb = true;

            // For a faulty truck each check fails when Range(0, difficulty + 1) returns 0, and the
            // loop rerolls until at least one check fails. At difficulty 0 that range holds only
            // 0, so every check fails; at difficulty 3 each check fails with a chance of 1 in 4,
            // so fewer faults show.
            if (!truckFine)
            {
                while (correctFreshDry && correctCold && correctTrollyStatus && correctDirty && correctWeb)
                {
                    correctFreshDry = UnityEngine.Random.Range(0, amountCorrect + 1) == 0 ? false : true;
                    correctCold = UnityEngine.Random.Range(0, amountCorrect + 1) == 0 ? false : true;
                    correctTrollyStatus = UnityEngine.Random.Range(0, amountCorrect + 1) == 0 ? false : true;
                    correctDirty = UnityEngine.Random.Range(0, amountCorrect + 1) == 0 ? false : true;
                    correctWeb = UnityEngine.Random.Range(0, amountCorrect + 1) == 0 ? false : true;
                }
            }


            // A right reading is fixed, and a wrong one is a whole number from 16 to 44, or from
            // -5 to 44 for the cold sign.
            ThermalReading.Celsius freshDryTemperature = new ThermalReading.Celsius(correctFreshDry ? 4.5f : UnityEngine.Random.Range(16, 45));
            freshDry.Set(freshDryTemperature);

            ThermalReading.Celsius coldTemperature = new ThermalReading.Celsius(correctCold ? -18 : UnityEngine.Random.Range(-5, 45));
            cold.Set(coldTemperature);

            // Shuffles the trolleys by random keys, then gives the first three the rolled status
            // and every other trolley a correct one; the shuffled order is kept for the next
            // Restart.
            trollies = trollies.OrderBy(t => Guid.NewGuid()).ToArray();
            int index = 0;
            foreach (var item in trollies)
            {
                item.SetCorrect(true);
                if (index < 3)
                {
                    item.SetCorrect(correctTrollyStatus);
                }
                index++;
            }

            dirty.SetActive(!correctDirty);
            web.SetActive(!correctWeb);
        }
    }
}
