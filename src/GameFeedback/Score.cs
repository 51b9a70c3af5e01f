/*
 * Counts the displayed score up toward the controller's CurrentScore at 500 points per second and
 * snaps to the target when a step would pass it. For example, a target of 750 takes about 1.5
 * seconds.
 */
using Torrotec.Framework;
using GlobalGameScripts;
using TMPro;
using UnityEngine;
using Zenject;

namespace GameFeedback
{
    public class Score : MonoBehaviour
    {
        [SerializeField]
        private TextMeshProUGUI score;

        [Inject]
        private IGlobalGameController globalGameController;

        private float tempScore;

        void Start()
        {
            tempScore = 0;
        }

        void Update()
        {
            score.text = string.Format("{0:N0}", tempScore);
            tempScore = tempScore + Time.deltaTime * 500 > globalGameController.CurrentScore ? globalGameController.CurrentScore : tempScore + Time.deltaTime * 500;
        }
    }
}
