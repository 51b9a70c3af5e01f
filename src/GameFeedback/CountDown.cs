/*
 * Starts a round. StartCountDown hides the start panel, crossfades from the start music to the
 * game music, unfreezes the explanation animator and enables CountNumber. When CountNumber raises
 * its finished event, Finished switches the controller to the Game state. If the start panel is
 * already hidden, StartCountDown switches to Game at once and skips the rest.
 */
using GlobalGameScripts;
using UnityEngine;
using Zenject;

namespace GameFeedback
{
    public class CountDown : MonoBehaviour
    {
        [SerializeField]
        private CountNumber countNumber;

        [SerializeField]
        private AudioSource backgroundGame;

        [SerializeField]
        private AudioSource backgroundStart;

        [Inject]
        private IGlobalGameController globalGameController;

        [SerializeField]
        private GameObject StartGame;

        [SerializeField]
        private Animator animExplanationAndTitle;

        private void Start()
        {
            // Stays frozen until StartCountDown sets the speed back to 1.
            animExplanationAndTitle.speed = 0;
            countNumber.CountDownFinishedEvent += Finished;
        }

        public void Finished()
        {
            globalGameController.ChangeGlobalGameState(GlobalGameState.Game);
        }

        public void StartCountDown()
        {
            if (!StartGame.activeSelf)
            {
                globalGameController.ChangeGlobalGameState(GlobalGameState.Game);
                return;
            }

            backgroundGame.volume = 0;
            backgroundGame.Play();
            // Volume rises by 0.3 per second and is clamped at 1, so full volume takes about 3.3
            // seconds; ScoreOrFailed stops this fade by the name given here.
            CoroutineCreator.RunCoroutine(backgroundGame.Coroutine(s => s.volume < 1, s => s.volume = s.volume + Time.deltaTime * 0.3f < 1 ? s.volume + Time.deltaTime * 0.3f : 1, s => s.volume = 1), "BACKGROUND_GAME_SOUND");
            // Volume falls by 1 per second, clamped at 0, and then the start music stops.
            StartCoroutine(backgroundStart.Coroutine(s => s.volume > 0, s => s.volume = s.volume - Time.deltaTime > 0 ? s.volume - Time.deltaTime : 0, s => s.Stop()));
            animExplanationAndTitle.speed = 1;
            StartGame.SetActive(false);
            countNumber.gameObject.SetActive(true);
        }
    }
}
