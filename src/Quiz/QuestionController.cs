/*
 * Presents the quiz questions and grades them through the injected game controller. It shows the
 * first question when the state becomes Game. It grades the answers when time runs out or
 * CheckIfCorrect is called, and plays the transition animation after grading. ShowNextQuestion
 * sets up the next question, or ends the round when none is left.
 */
namespace Quiz
{
    using GlobalGameScripts;
    using TMPro;
    using UnityEngine;
    using UnityEngine.UI;
    using Zenject;

    public class QuestionController : MonoBehaviour
    {
        [SerializeField] private Animation anim;
        [SerializeField] private AnswerContainer answerContainer;
        [SerializeField] private TextMeshProUGUI questionText;
        [SerializeField] private Image img;

        [SerializeField]
        private Button continueButton;

        private GameController gameController;

        [Inject]
        public void Construct(IGlobalGameController tempGameController)
        {
            // The cast requires the bound implementation to be the quiz GameController.
            gameController = (GameController)tempGameController;
        }

        // Use this for initialization
        private void Start()
        {
            anim.Stop();
            gameController.TimesUpEvent += CheckIfCorrect;
            gameController.NextQuestionEvent += ShowTransitionAnimation;
            gameController.GlobalGameStateEvent += SetFirstQuestion;
            continueButton.interactable = false;
        }

        private void SetFirstQuestion()
        {
            if (gameController.GlobalGameState == GlobalGameState.Game)
            {
                ShowNextQuestion();
            }
        }

        public void CheckIfCorrect()
        {
            float factorCorrect = answerContainer.FactorCorrect();
            continueButton.interactable = false;
            answerContainer.ShowAnswers();
            // NextQuestion stops the clock, so TimesUpEvent does not fire again for this question.
            gameController.NextQuestion(factorCorrect);
        }

        private void ShowTransitionAnimation(float correctFactor)
        {
            // Skips the animation unless the round is still in the Game state.
            if (gameController.GlobalGameState != GlobalGameState.Game)
            {
                return;
            }
            anim.Stop();
            anim.Play("QuizAlphaAnimation");
        }

        public void ShowNextQuestion()
        {
            if (gameController.CurrentQuestion == null)
            {
                answerContainer.gameObject.SetActive(false);
                questionText.gameObject.SetActive(false);
                gameController.EndScenario(false);
                continueButton.gameObject.SetActive(false);
                return;
            }
            // Each question brings its own time limit, and the clock is restarted for it.
            gameController.SetGameTime(gameController.CurrentQuestion.Time);
            gameController.StopTime(false);
            answerContainer.SetAnswers(gameController.CurrentQuestion);
            questionText.text = gameController.CurrentQuestion.Text;
            continueButton.interactable = true;
        }

        private void Update()
        {
            // Marks the image dirty on every frame, so its graphic is rebuilt each frame.
            img.SetAllDirty();
        }
    }
}
