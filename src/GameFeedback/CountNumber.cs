/*
 * Plays a spoken 3-2-1 countdown. Start queues the "three" clip. Each DeductNumber call needs the
 * text to hold an integer; it plays the next clip 0.1 seconds later, lowers the shown number by
 * one and, when the number was 1, raises CountDownFinishedEvent before the text becomes 0.
 */
using System;
using System.Collections;
using UnityEngine;

namespace GameFeedback
{
    [RequireComponent(typeof(AudioSource))]
    public class CountNumber : MonoBehaviour
    {
        [SerializeField]
        private TMPro.TextMeshProUGUI text;

        [SerializeField]
        private AudioClip CountDownThree;

        [SerializeField]
        private AudioClip CountDownTwo;

        [SerializeField]
        private AudioClip CountDownOne;

        public event Action CountDownFinishedEvent;

        private AudioSource audioSource;

        private void Awake()
        {
            audioSource = GetComponent<AudioSource>();
        }

        private void Start()
        {
            audioSource.clip = CountDownThree;
            StartCoroutine(WaitSecondsToExecute(() => audioSource.Play(), 0.1f));
        }

        public void DeductNumber()
        {
            int number;
            // Text that is not an integer, such as an empty string, makes the whole call do
            // nothing.
            if (!int.TryParse(text.text, out number)) return;

            // The clip speaks the number shown after the decrement: 3 (then 2) selects
            // CountDownTwo, and any other value selects CountDownOne.
            audioSource.clip = number == 3 ? CountDownTwo : CountDownOne;
            StartCoroutine(WaitSecondsToExecute(() => audioSource.Play(), 0.1f));
            // With the text at "1", listeners run first and the text reads 0 only afterwards.
            if (number == 1)
            {
                CountDownFinishedEvent?.Invoke();
            }
            number--;
            text.text = string.Format("{0}", number);
        }

        private IEnumerator WaitSecondsToExecute(Action action, float sec)
        {
            yield return new WaitForSeconds(sec);
            action();
        }
    }
}
