// Stand-in for the Unity engine: UnityEngine.Events.UnityEvent, an event without arguments.
using System;

namespace UnityEngine.Events
{
    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call)
        {
            Add(call);
        }

        public void Invoke()
        {
            foreach (var listener in Listeners<UnityAction>())
            {
                listener();
            }
        }
    }
}
