// Stand-in for the Unity engine: UnityEngine.Animator. There is no animation here: only its speed
// is kept.
namespace UnityEngine
{
    public class Animator : Behaviour
    {
        public float speed { get; set; } = 1;
    }
}
