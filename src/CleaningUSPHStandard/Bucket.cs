/*
 * Models one cleaning bucket whose thermometer reading, bucket, cloth and label the player cycles
 * through. Awake picks a random starting choice for each from the option lists on
 * BucketController. Each Switch method advances one choice and calls SetState, which redraws the
 * bucket and raises ChangeStateEvent. BucketController listens to that event to test
 * IsStateCorrect on every bucket, and at scenario end it calls ShowIfStateIsCorrect to reveal a
 * good or wrong marker. Which parts are checked grows with difficulty.
 */
using GlobalGameScripts;
using System;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using ThermalReading;
using Torrotec;

namespace CleaningUSPHStandard
{
    /// <summary>
    /// Holds one bucket's settings; the bucket, cloth and label are stored by element name and the
    /// thermometer by its value.
    /// </summary>
    [Serializable]
    public class BucketState
    {
        public int ThermometerMin;
        public int ThermometerMax;
        public int Thermometer;
        public string Bucket;
        public string Cloth;
        public string Label;
    }

    public class Bucket : MonoBehaviour
    {
        [SerializeField]
        private BucketController bucketController;
        [SerializeField]
        private Text thermometer;
        [SerializeField]
        private Image bucket;
        [SerializeField]
        private Image cloth;
        [SerializeField]
        private Image label;

        [SerializeField]
        private BucketState correctState;


        [SerializeField]
        private GameObject good;
        [SerializeField]
        private GameObject wrong;

        [Inject]
        private IGlobalGameController globalGameController;
        private BucketState currentState;

        /// <summary>
        /// Raised at the end of every SetState, even when nothing changed.
        /// </summary>
        public Action ChangeStateEvent;

        private void Awake()
        {
            currentState = new BucketState();
            // Each pick is uniform over its list, so every option list must be non-empty.
            currentState.Thermometer = bucketController.Thermometer[UnityEngine.Random.Range(0, bucketController.Thermometer.Length)];
            currentState.Bucket = bucketController.Bucket[UnityEngine.Random.Range(0, bucketController.Bucket.Length)].Name;
            currentState.Cloth = bucketController.Cloth[UnityEngine.Random.Range(0, bucketController.Cloth.Length)].Name;
            currentState.Label = bucketController.Label[UnityEngine.Random.Range(0, bucketController.Label.Length)].Name;
            good.SetActive(false);
            wrong.SetActive(false);
            // Awake normally runs before BucketController.Start subscribes, so this first SetState
            // does not trigger the win check.
            SetState();
        }

        public void ShowIfStateIsCorrect()
        {
            good.SetActive(IsStateCorrect());
            wrong.SetActive(!IsStateCorrect());
        }

        private void SetState()
        {
            Celsius c = new Celsius(currentState.Thermometer);
            thermometer.text = c.ToString();

            // Sprites are found by name. The loop does not stop at a match, so with duplicate
            // names the last one wins, and an unknown name leaves the sprite unchanged.
            foreach (var item in bucketController.Bucket)
            {
                if (item.Name == currentState.Bucket)
                {
                    bucket.sprite = item.Sprite;
                }
            }

            foreach (var item in bucketController.Cloth)
            {
                if (item.Name == currentState.Cloth)
                {
                    cloth.sprite = item.Sprite;
                }
            }

            foreach (var item in bucketController.Label)
            {
                if (item.Name == currentState.Label)
                {
                    label.sprite = item.Sprite;
                }
            }

            if (ChangeStateEvent != null)
            {
                ChangeStateEvent();
            }
        }

        /// <summary>
        /// Moves to the value after the first match and wraps at the end: with readings 20, 40, 60
        /// the sequence runs 20, 40, 60, then back to 20. If the current value is not in the list
        /// it stays as it is, though SetState still runs.
        /// </summary>
        public void SwitchThermometer()
        {
            int index = 0;
            foreach (var item in bucketController.Thermometer)
            {
                index++;

                if (item == currentState.Thermometer)
                {
                    currentState.Thermometer = index >= bucketController.Thermometer.Length ? bucketController.Thermometer[0] : bucketController.Thermometer[index];
                    break;
                }
            }

            SetState();
        }

        /// <summary>
        /// Same wrapping cycle as SwitchThermometer, matched by element name.
        /// </summary>
        public void SwitchBucket()
        {
            int index = 0;
            foreach (var item in bucketController.Bucket)
            {
                index++;
                if (item.Name == currentState.Bucket)
                {
                    currentState.Bucket = index >= bucketController.Bucket.Length ? bucketController.Bucket[0].Name : bucketController.Bucket[index].Name;
                    break;
                }
            }

            SetState();
        }

        public void SwitchCloth()
        {
            int index = 0;
            foreach (var item in bucketController.Cloth)
            {
                index++;
                if (item.Name == currentState.Cloth)
                {
                    currentState.Cloth = index >= bucketController.Cloth.Length ? bucketController.Cloth[0].Name : bucketController.Cloth[index].Name;
                    break;
                }
            }

            SetState();
        }

        public void SwitchLabel()
        {
            int index = 0;
            foreach (var item in bucketController.Label)
            {
                index++;
                if (item.Name == currentState.Label)
                {
                    currentState.Label = index >= bucketController.Label.Length ? bucketController.Label[0].Name : bucketController.Label[index].Name;
                    break;
                }
            }

            SetState();
        }

        /// <summary>
        /// The bucket is always checked, the cloth from difficulty 1, the label from 2 and the
        /// thermometer from 3, so at difficulty 0 only the bucket matters.
        /// </summary>
        public bool IsStateCorrect()
        {
            if (ThermometerCorrect() && BucketCorrect() && ClothCorrect() && LabelCorrect())
            {
                return true;
            }

            return false;

        }

        private bool ThermometerCorrect()
        {
            if (globalGameController.Difficulty < 3)
            {
                return true;
            }

            // The range is inclusive: with a minimum of 70 and a maximum of 80, readings of 70 and
            // 80 both pass and 81 fails.
            if(currentState.Thermometer <= correctState.ThermometerMax && currentState.Thermometer >= correctState.ThermometerMin)
            {
                return true;
            }

            return false;
        }

        private bool BucketCorrect()
        {
            if (currentState.Bucket == correctState.Bucket)
            {
                return true;
            }

            return false;
        }

        private bool ClothCorrect()
        {
            if (globalGameController.Difficulty < 1)
            {
                return true;
            }

            if(currentState.Cloth == correctState.Cloth)
            {
                return true;
            }

            return false;
        }

        private bool LabelCorrect()
        {
            if (globalGameController.Difficulty < 2)
            {
                return true;
            }

            if (currentState.Label == correctState.Label)
            {
                return true;
            }

            return false;
        }
    }
}
