// Stand-in for the Unity engine: UnityEngine.MonoBehaviour. The engine calls its Awake, OnEnable,
// Start, Update, LateUpdate, OnDisable, OnDestroy and the other message methods by name, as
// Unity does; coroutines run in the frame step (Engine.Step).
using System.Collections;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Engine.StartCoroutine(this, routine);
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null)
            {
                routine.Stop();
            }
        }

        public void StopAllCoroutines()
        {
            Engine.StopCoroutines(this, null);
        }
    }
}
