/*
 * Shows one marker per quiz question and sets each marker's sprite as its answer is graded. Start
 * creates the markers with the unknown sprite and subscribes to the controller's
 * NextQuestionEvent.
 */
namespace Quiz
{
    using GlobalGameScripts;
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.UI;
    using Zenject;

    public class ProgressBar : MonoBehaviour
    {
        [SerializeField] private GameObject answerPoint = null;
        [Inject] private IGlobalGameController globalGameController = null;
        private GameController gameController;
        private List<Image> answerPoints;

        [SerializeField] private Sprite correct = null, halfCorrect = null, wrong = null, unknown = null;

        // Use this for initialization
        void Start()
        {
            gameController = (GameController)globalGameController;
            answerPoints = new List<Image>();
            for (int i = 0; i < gameController.AmountQuestions; i++)
            {
                GameObject point = Instantiate(answerPoint);
                point.transform.SetParent(transform, false);
                Image pointImage = point.GetComponent<Image>();
                answerPoints.Add(pointImage);
                pointImage.sprite = unknown;
            }
            gameController.NextQuestionEvent += SetAnswerPoint;
        }

        private void SetAnswerPoint(float correctFactor)
        {
            // The controller has already advanced the index, hence the - 1. A factor of 0 shows
            // wrong, 1 shows correct, and any value in between shows half correct.
            answerPoints[gameController.CurrentQuestionIndex - 1].sprite = correctFactor == 0 ? wrong : correctFactor == 1 ? correct : halfCorrect;
        }
    }
}
