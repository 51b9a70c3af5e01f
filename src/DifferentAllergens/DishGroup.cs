/*
 * Gives its dishes random allergen flags and numbers starting at 1, then sends each tap either to
 * a failed scenario end or to GameController.DishSelected.
 */
using GlobalGameScripts;
using System;
using System.Linq;
using UnityEngine;
using Zenject;

namespace DifferentAllergens
{
    public class DishGroup : MonoBehaviour
    {
        [SerializeField]
        private int groupIndex;
        [SerializeField]
        private Dish[] dishes;

        [Inject]
        private IGlobalGameController globalGameController;
        [Inject]
        private GameController gameController;

        /// <summary>
        /// An empty dish list counts as correct.
        /// </summary>
        public bool Correct { get { return dishes.All(d => d.Correct); } }

        void Start()
        {
            int index = 1;
            foreach (var item in dishes)
            {
                // Each dish gets allergens with even odds, so a group can end up with none or with
                // all.
                item.Set(groupIndex, index, UnityEngine.Random.value < 0.5f);
                item.pressedEvent += new Action<Dish>(Dish_pressedEvent);
                index++;
            }
        }

        private void Dish_pressedEvent(Dish dish)
        {
            // A tapped dish without allergens fails the round; a right tap may complete it.
            if (!dish.Correct)
            {
                globalGameController.EndScenario(false);
            }
            else
            {
                gameController.DishSelected();
            }
        }
    }
}
