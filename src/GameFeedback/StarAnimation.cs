/*
 * Chains star reveals: StartAnimation shows this star and AnimationEnded shows the next one, so
 * the last star in the chain has no NextStar set.
 */
using UnityEngine;

namespace GameFeedback
{
    public class StarAnimation : MonoBehaviour
    {
        [SerializeField]
        private GameObject NextStar;
        [SerializeField]
        private GameObject ThisStar;

        public void AnimationEnded()
        {
            if(NextStar != null)
                NextStar.SetActive(true);
        }

        public void StartAnimation()
        {
            ThisStar.SetActive(true);
        }
    }
}
