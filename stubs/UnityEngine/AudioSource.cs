// Stand-in for the Unity engine: UnityEngine.AudioSource. There is no sound device: playing
// only records the clip that would sound.
namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }

        public bool isPlaying { get; private set; }

        public float volume { get; set; } = 1;

        public void Play()
        {
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
        }

        public void PlayOneShot(AudioClip clip)
        {
            isPlaying = true;
        }
    }
}
