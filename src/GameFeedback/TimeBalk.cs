/*
 * Each frame in the Game state, advances the controller's timer and shows the remaining time
 * against the start time on the slider. The bar turns red below 30%.
 */
using GlobalGameScripts;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace GameFeedback
{
    public class TimeBalk : MonoBehaviour
    {
        [SerializeField]
        private Slider slider;

        [SerializeField]
        private Image timeBar;

        [Inject]
        private IGlobalGameController globalGameController;

        private void Update()
        {
            if (globalGameController.GlobalGameState != GlobalGameState.Game) return;

            globalGameController.SubtractRemainingTime();
            // Set every frame because StartTime can change mid-game through a console command.
            slider.maxValue = globalGameController.StartTime;
            slider.value = globalGameController.RemainingTime;
            // With a start time of 10, a remaining time of 2.9 is below 3 and turns the bar red.
            if (slider.value < slider.maxValue * 0.30f)
            {
                timeBar.color = Color.red;
            }
            else
            {
                timeBar.color = new Color(1, 1, 1);
            }
            
        }
    }
}
