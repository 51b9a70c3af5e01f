// Stand-in for the Unity engine: UnityEngine.AudioSource. There is no sound device: playing
// does nothing.
namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }

        public float volume { get; set; } = 1;

        public void Play()
        {
        }

        public void Stop()
        {
        }

        public void PlayOneShot(AudioClip clip)
        {
        }
    }
}
