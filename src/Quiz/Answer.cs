/*
 * One answer button in a quiz. Initialization sets the text and correctness and remembers the
 * current background as the unselected look. ToggleSelect flips the selection, the text colour and
 * the background. ShowFeedback reveals the good or wrong marker and locks the button. IsCorrect
 * holds only for a correct answer that is selected.
 */
namespace Quiz
{
    using TMPro;
    using UnityEngine;
    using UnityEngine.UI;

    public class Answer : MonoBehaviour
    {
        #region Public Properties

        public bool CorrectAnswer { get; private set; }
        public bool IsSelected { get; private set; }

        #endregion Public Properties

        #region Private Fields

        [SerializeField]
        private TextMeshProUGUI answerText;
        [SerializeField]
        private GameObject feedbackGood;
        [SerializeField]
        private GameObject feedbackWrong;
        [SerializeField]
        private Image background;
        [SerializeField]
        private Sprite selectedBackgroundAnswer;
        [SerializeField]
        private Button button;
        private Sprite backgroundAnswer;

        #endregion Private Fields

        #region Public Methods

        public void Initialization(string answer, bool correctAnswer)
        {
            answerText.text = answer;
            CorrectAnswer = correctAnswer;
            // Cached so ToggleSelect can restore the background; Initialization must run before
            // any deselect.
            backgroundAnswer = background.sprite;
            feedbackGood.SetActive(false);
            feedbackWrong.SetActive(false);
            // IsSelected keeps its earlier value, false on a fresh instance, so the text starts
            // white.
            answerText.color = IsSelected ? Color.black : Color.white;
        }

        public bool IsCorrect()
        {
            if (CorrectAnswer && IsSelected) return true;
            return false;
        }

        public void ShowFeedback()
        {
            // The marker shows whether the answer is true, not whether the player chose it.
            feedbackGood.SetActive(CorrectAnswer);
            feedbackWrong.SetActive(!CorrectAnswer);
            button.interactable = false;
        }

        public void ToggleSelect()
        {
            IsSelected = !IsSelected;
            answerText.color = IsSelected ? Color.black : Color.white;
            background.sprite = IsSelected ? selectedBackgroundAnswer : backgroundAnswer;
        }

        #endregion Public Methods
    }
}
