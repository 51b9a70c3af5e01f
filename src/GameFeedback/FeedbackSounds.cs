/*
 * Holds four shared feedback clips loaded from Resources by name and passes play requests on to
 * whatever listens on playSoundEvent. PlaySound checks three things in order: the SoundEffects
 * preference, where off means silence with no warning; a null clip; and the lack of any listener.
 * The last two each log a warning and play nothing.
 */
using System;
using Torrotec.Framework;
using UnityEngine;
using Zenject;

namespace GameFeedback
{
    public class FeedbackSounds
    {
        public event Action<AudioClip> playSoundEvent;

        private readonly AudioClip gameOverPositive;
        private readonly AudioClip gameOverNegative;
        private readonly AudioClip positive;
        private readonly AudioClip negative;

        public AudioClip GameOverPositive => gameOverPositive;
        public AudioClip GameOverNegative => gameOverNegative;
        public AudioClip Positive => positive;
        public AudioClip Negative => negative;

        private GamePreferences gamePreferences;

        public FeedbackSounds(IGamePreferenceService gamePreferences)
        {
            // Preferences are fetched once, here, and PlaySound reads from the object kept in this
            // field.
            this.gamePreferences = gamePreferences.GetGamePreferences();
            // Resources.Load returns null for a clip it cannot find, and PlaySound then logs a
            // warning instead of playing.
            gameOverPositive = Resources.Load<AudioClip>("GameOverPositive");
            gameOverNegative = Resources.Load<AudioClip>("GameOverNegative");
            negative = Resources.Load<AudioClip>("Negative");
            positive = Resources.Load<AudioClip>("Positive");
        }

        public void PlaySound(AudioClip audioClip)
        {
            if (!gamePreferences.GetBool("SoundEffects"))
            {
                return;
            }

            if (audioClip == null)
            {
                Debug.LogWarning("AudioClip not found.");
                return;
            }

            if (playSoundEvent == null)
            {
                Debug.LogWarning("No event listener for global sounds");
                return;
            }

            playSoundEvent(audioClip);
        }
    }
}
