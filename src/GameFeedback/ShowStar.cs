/*
 * On each global state change, when the state is Score and a mission is loaded, activates the one
 * star object whose score range holds the current score. Below OneStarScore, no star is active.
 */
using Torrotec.Framework;
using GlobalGameScripts;
using UnityEngine;
using Zenject;

namespace GameFeedback
{
    public class ShowStar : MonoBehaviour
    {

        [SerializeField]
        private GameObject starOne;

        [SerializeField]
        private GameObject starTwo;

        [SerializeField]
        private GameObject starThree;

        [Inject]
        private IGlobalGameController globalGameController;

        [Inject]
        private IMissionService missionService;

        private void Start()
        {
            globalGameController.GlobalGameStateEvent += ShowTheCorrectStar;
        }

        private void ShowTheCorrectStar()
        {
            // The Failed state and all other states leave the stars as they are.
            if (globalGameController.GlobalGameState != GlobalGameState.Score)
            {
                return;
            }

            Mission mission = missionService.LoadedMission;
            int currentScore = globalGameController.CurrentScore;
            if (mission == null)
            {
                return;
            }

            // With thresholds of 300, 600 and 900 and a score of 750, only starTwo is active;
            // these ranges rely on the thresholds rising.
            starOne.SetActive(currentScore >= mission.OneStarScore && currentScore < mission.TwoStarScore);
            starTwo.SetActive(currentScore >= mission.TwoStarScore && currentScore < mission.ThreeStarScore);
            starThree.SetActive(currentScore >= mission.ThreeStarScore);
        }
    }
}
