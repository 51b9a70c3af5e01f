// Stand-in for the Unity engine: UnityEngine.Animation, plays named clips. There is no animation
// here: only the clip that would play is kept.
namespace UnityEngine
{
    public class Animation : Behaviour
    {
        public bool isPlaying { get; private set; }

        public string playing { get; private set; }

        public bool Play(string animation)
        {
            playing = animation;
            isPlaying = true;
            return true;
        }

        public void Stop()
        {
            isPlaying = false;
        }
    }
}
