// Stand-in for the Unity engine: UnityEngine.Animation, plays named clips. There is no animation
// here: only whether a clip plays is kept.
namespace UnityEngine
{
    public class Animation : Behaviour
    {
        public bool isPlaying { get; private set; }

        public bool Play(string animation)
        {
            isPlaying = true;
            return true;
        }

        public void Stop()
        {
            isPlaying = false;
        }
    }
}
