/*
 * Plays each clip raised by the FeedbackSounds event as a one-shot on this object's AudioSource,
 * so overlapping clips play together. It subscribes to that event when it is injected.
 */
using Torrotec.Framework;
using UnityEngine;
using Zenject;

namespace GameFeedback
{
    [RequireComponent(typeof(AudioSource))]
    public class FeedbackSoundPlayer : MonoBehaviour
    {
        private AudioSource audioSource;

        [Inject]
        private void Construct(FeedbackSounds globalSounds)
        {
            globalSounds.playSoundEvent += PlayOneShot;
        }

        private void Awake()
        {
            audioSource = GetComponent<AudioSource>();
        }

        private void PlayOneShot(AudioClip audioClip)
        {
            audioSource.PlayOneShot(audioClip);
        }
    }
}
