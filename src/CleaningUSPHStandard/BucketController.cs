/*
 * Holds the option lists that every Bucket draws from and decides the scenario. After any bucket
 * changes it checks all buckets and ends the scenario as won once each is correct. When the
 * scenario ends, for either result, it has every bucket show its good or wrong marker.
 */
using GlobalGameScripts;
using System;
using UnityEngine;
using Zenject;

namespace CleaningUSPHStandard
{
    /// <summary>
    /// Pairs a sprite with the name that buckets store and compare.
    /// </summary>
    [Serializable]
    public class BucketElement
    {
        [SerializeField]
        private Sprite sprite;
        [SerializeField]
        private string name;

        public Sprite Sprite { get { return sprite; } }
        public string Name { get { return name; } }
    }

    public class BucketController : MonoBehaviour
    {
        [SerializeField]
        private BucketElement[] bucket;
        [SerializeField]
        private BucketElement[] cloth;
        [SerializeField]
        private BucketElement[] label;
        [SerializeField]
        private int[] thermometer;
        [SerializeField]
        private Bucket[] buckets;

        [Inject]
        private IGlobalGameController globalGameController;

        public BucketElement[] Bucket
        {
            get
            {
                return bucket;
            }
        }
        public BucketElement[] Cloth
        {
            get
            {
                return cloth;
            }
        }
        public BucketElement[] Label
        {
            get
            {
                return label;
            }
        }
        public int[] Thermometer
        {
            get
            {
                return thermometer;
            }
        }

        void Start()
        {
            foreach (var item in buckets)
            {
                item.ChangeStateEvent += CheckIfBucketCorrect;
            }

            // Markers stay hidden until the scenario ends, so the player sees which buckets were
            // wrong only then.
            globalGameController.EndScenarioEvent += GlobalGameController_EndScenarioEvent;
        }

        private void GlobalGameController_EndScenarioEvent(bool correctly)
        {
            foreach (var item in buckets)
            {
                item.ShowIfStateIsCorrect();
            }
        }

        private void CheckIfBucketCorrect()
        {
            bool correct = true;
            // Stops at the first wrong bucket; with no buckets, correct stays true, but then no
            // change event ever calls this.
            foreach (var item in buckets)
            {
                correct = item.IsStateCorrect();
                if (!correct)
                {
                    break;
                }
            }

            if (correct)
            {
                globalGameController.EndScenario(true);
            }
        }
    }
}
