/*
 * The Continue button on the info screen ends the game, which only changes scenes when a mission
 * is loaded.
 */
using GlobalGameScripts;
using UnityEngine;
using Zenject;

namespace GameFeedback
{
    public class Info : MonoBehaviour
    {
        [Inject]
        private IGlobalGameController globalGameController;

        public void ClickOnContinue()
        {
            globalGameController.EndGame();
        }
    }
}
