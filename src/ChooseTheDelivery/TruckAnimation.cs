/*
 * Runs the truck inspection round. Whenever the game state becomes Game it plays the "truckEnter"
 * animation, ShowButton reveals the accept and decline buttons, and Accept scores the player's
 * choice against TruckInside.TruckFine. A right choice plays the positive sound, and Restart then
 * either ends the scenario as won or rerolls the truck and replays the entry animation. A wrong
 * choice ends the scenario as lost.
 */
using GlobalGameScripts;
using Torrotec;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace ChooseTheDelivery
{
    public class TruckAnimation : MonoBehaviour
    {
        [SerializeField]
        private Animation ani;

        [SerializeField]
        private Button accept;
        [SerializeField]
        private Button decline;
        [SerializeField]
        private TruckInside truckInside;

        private IGlobalGameController globalGameController;
        private GameFeedback.FeedbackSounds feedbackSounds;
        /// <summary>
        /// Rerolls left before a correct answer wins; set from difficulty in Start and lowered by
        /// each correct answer.
        /// </summary>
        int amountRestart;

        [Inject]
        public void Construct(IGlobalGameController globalGameController, GameFeedback.FeedbackSounds feedbackSounds)
        {
            this.feedbackSounds = feedbackSounds;
            this.globalGameController = globalGameController;
        }

        void Start()
        {
            globalGameController.GlobalGameStateEvent += GlobalGameController_GlobalGameStateEvent;
            accept.gameObject.SetActive(false);
            decline.gameObject.SetActive(false);

            // At difficulty 0 this is 2: the first two correct answers each reroll the truck (2 to
            // 1, then 1 to 0), and the third ends the scenario as won, so difficulty + 3 correct
            // answers are needed.
            amountRestart = globalGameController.Difficulty + 2;
        }

        void OnDestroy()
        {
            // Unsubscribing stops the controller from calling into this destroyed component.
            globalGameController.GlobalGameStateEvent -= GlobalGameController_GlobalGameStateEvent;
        }

        private void GlobalGameController_GlobalGameStateEvent()
        {
            if (globalGameController.GlobalGameState == GlobalGameState.Game)
            {
                ani.Play("truckEnter");
            }
        }

        public void ShowButton()
        {
            accept.gameObject.SetActive(true);
            decline.gameObject.SetActive(true);
        }

        /// <summary>
        /// The argument is true for the accept button and false for decline, and the answer is
        /// right when it matches TruckFine.
        /// </summary>
        public void Accept(bool accept)
        {
            if (truckInside.TruckFine && accept)
            {
                feedbackSounds.PlaySound(feedbackSounds.Positive);
                Restart();
            }
            else if(!truckInside.TruckFine && !accept)
            {
                feedbackSounds.PlaySound(feedbackSounds.Positive);
                Restart();
            }
            else
            {
                globalGameController.EndScenario(false);
            }
        }

        private void Restart()
        {
            if(amountRestart <= 0)
            {
                globalGameController.EndScenario(true);
            }
            else
            {
                this.accept.gameObject.SetActive(false);
                this.decline.gameObject.SetActive(false);
                truckInside.Restart();
                ani.Play("truckEnter");
                amountRestart--;
            }
        }
    }
}
