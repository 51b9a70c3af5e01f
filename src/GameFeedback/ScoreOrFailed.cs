/*
 * Drives the end screen. StartAnimation swaps the game music for the start music, fading it in
 * over about one second. AnimationEnded reveals the continue object and unlocks Continue, which
 * then moves the controller to the Info state.
 */
using GlobalGameScripts;
using UnityEngine;
using Zenject;

namespace GameFeedback
{
    public class ScoreOrFailed : MonoBehaviour
    {
        [SerializeField]
        private GameObject cont;

        [Inject]
        private IGlobalGameController globalGameController;
        private bool IsAnimationEnded = false;
        [SerializeField]
        private AudioSource backgroundGame;
        [SerializeField]
        private AudioSource backgroundStart;

        public void StartAnimation()
        {
            // Stops the game-music fade by the name CountDown gave it, so the fade cannot raise
            // the volume again after the stop below.
            CoroutineCreator.DestroyCoroutine("BACKGROUND_GAME_SOUND");
            backgroundGame.Stop();
            backgroundStart.volume = 0;
            backgroundStart.Play();
            CoroutineCreator.RunCoroutine(backgroundStart.Coroutine(s => s.volume < 1, s => s.volume = s.volume + Time.deltaTime < 1 ? s.volume + Time.deltaTime : 1, s => s.volume = 1));
        }

        public void AnimationEnded()
        {
            cont.SetActive(true);
            IsAnimationEnded = true;
        }

        public void Continue()
        {
            if (IsAnimationEnded)
            {
                globalGameController.ChangeGlobalGameState(GlobalGameState.Info);
            }
        }


    }
}
