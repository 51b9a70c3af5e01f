/*
 * Shows a question's answers in random order and scores the player's choices. SetAnswers destroys
 * the previous answers, mixes the correct and false strings, shuffles them by ordering on fresh
 * Guids, and instantiates one Answer prefab per string. FactorCorrect scores the selection, and
 * ShowAnswers reveals feedback on each answer.
 */
namespace Quiz
{
    using System.Collections.Generic;
    using System.Linq;
    using UnityEngine;

    public class AnswerContainer : MonoBehaviour
    {
        #region Private Fields

        [SerializeField]
        private Answer answer;
        private List<Answer> answers;

        #endregion Private Fields

        #region Public Methods

        public float FactorCorrect()
        {
            //correct
            float c = answers.Where(a => a.IsCorrect()).Count();
            //selected
            float s = answers.Where(a => a.IsSelected).Count();
            //allcorrect
            float all = answers.Where(a => a.CorrectAnswer).Count();
            // Each wrong selection cancels one correct one, and the net is divided by the number
            // of correct answers. With 3 correct answers, choosing 2 correct and 1 wrong gives c =
            // 2 - (3 - 2) = 1 and a score of 1/3. A net of zero or less returns 0 before any
            // division.
            c = c - (s - c);
            if (c <= 0) return 0;
            else
                return c / all;
        }

        public void ShowAnswers()
        {
            foreach (var a in answers)
            {
                a.ShowFeedback();
            }
        }

        public void SetAnswers(Question question)
        {
            RemoveAnswers();
            //Add answers
            List<string> allAnswers = question.Correct.ToList();
            allAnswers.AddRange(question.False);
            allAnswers = allAnswers.OrderBy(a => System.Guid.NewGuid()).ToList();
            foreach (var answer in allAnswers)
            {
                var an = Instantiate(this.answer);
                // Correctness is matched by text, so a false answer with the same wording as a
                // correct one also counts as correct.
                an.Initialization(answer, question.Correct.Contains(answer));
                an.transform.SetParent(transform, false);
                answers.Add(an);
            }
        }

        private void Awake()
        {
            answers = new List<Answer>();
        }

        private void RemoveAnswers()
        {
            foreach (var a in answers)
            {
                // Destroy takes effect at the end of the frame, but the list is cleared at once,
                // so new answers never mix with old ones.
                Destroy(a.gameObject);
            }
            answers.Clear();
        }

        #endregion Public Methods
    }
}
