/*
 * Switches between the trollyGood and trollyBad objects. Both start hidden in Awake, and
 * SetCorrect shows exactly one of them.
 */
using UnityEngine;

namespace ChooseTheDelivery
{
    public class Trolly : MonoBehaviour
    {
        [SerializeField] private GameObject trollyBad;
        [SerializeField] private GameObject trollyGood;

        private void Awake()
        {
            trollyBad.SetActive(false);
            trollyGood.SetActive(false);
        }

        public void SetCorrect(bool correct)
        {
            trollyBad.SetActive(!correct);
            trollyGood.SetActive(correct);
        }
    }
}
