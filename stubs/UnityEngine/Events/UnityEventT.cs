// Stand-in for the Unity engine: UnityEngine.Events.UnityEvent<T0>, an event with one argument.
using System;

namespace UnityEngine.Events
{
    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call)
        {
            Add(call);
        }

        public void Invoke(T0 arg0)
        {
            foreach (var listener in Listeners<UnityAction<T0>>())
            {
                listener(arg0);
            }
        }
    }
}
