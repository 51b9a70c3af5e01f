/*
 * Represents one tappable dish. Set gives it an allergen flag and a localisation key, and Click
 * reveals a correct or not-correct marker and raises pressedEvent for its DishGroup.
 */
using Torrotec.Framework;
using System;
using UnityEngine;

namespace DifferentAllergens
{
    public class Dish : MonoBehaviour
    {
        public event Action<Dish> pressedEvent;

        [SerializeField]
        private GameObject empty;
        [SerializeField]
        private GameObject correct;
        [SerializeField]
        private GameObject notCorrect;
        [SerializeField]
        private LocalizedTextMeshPro dishName;

        private bool containsAllergens;
        private int dishIndex;

        public int DishIndex { get { return dishIndex; } }

        public bool Correct
        {
            get
            {
                // A tapped dish is right only when it contains allergens, and an untapped one only
                // when it does not, so a group is done when every allergen dish has been tapped
                // and no other has.
                return correct.activeSelf || (!notCorrect.activeSelf && !containsAllergens);
            }
        }

        void Start()
        {
            empty.SetActive(true);
            correct.SetActive(false);
            notCorrect.SetActive(false);
        }

        public void Set(int groupIndex, int dishIndex, bool containsAllergens)
        {
            this.containsAllergens = containsAllergens;
            this.dishIndex = dishIndex;
            // For group 2, dish 3 with allergens, this yields
            // "TapGame.DifferentAllergens.Group2.Correct3".
            dishName.Key = string.Format("TapGame.DifferentAllergens.Group{0}.{1}{2}", groupIndex, containsAllergens ? "Correct" : "False", dishIndex);
        }

        /// <summary>
        /// Clicking again raises pressedEvent again with the same result.
        /// </summary>
        public void Click()
        {
            empty.SetActive(false);
            correct.SetActive(containsAllergens);
            notCorrect.SetActive(!containsAllergens);
            if (pressedEvent != null)
            {
                pressedEvent(this);
            }
        }
    }
}
