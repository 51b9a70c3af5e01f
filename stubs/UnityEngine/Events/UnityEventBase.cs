// Stand-in for the Unity engine: UnityEngine.Events.UnityEventBase, an event with listeners that
// a prefab carries: Instantiate rebinds listeners on objects of the cloned hierarchy to the clones.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
    [Serializable]
    public abstract class UnityEventBase
    {
        internal readonly List<Delegate> listeners = new List<Delegate>();

        public void RemoveAllListeners()
        {
            listeners.Clear();
        }

        protected void Add(Delegate listener)
        {
            listeners.Add(listener);
        }

        protected IEnumerable<T> Listeners<T>()
        {
            return listeners.Cast<T>().ToList();
        }

        internal UnityEventBase CloneFor(Dictionary<Object, Object> map)
        {
            var clone = (UnityEventBase)Activator.CreateInstance(GetType());
            foreach (var listener in listeners)
            {
                clone.listeners.Add(listener.Target is Object target && map.TryGetValue(target, out var targetClone)
                    ? Delegate.CreateDelegate(listener.GetType(), targetClone, listener.Method)
                    : listener);
            }
            return clone;
        }
    }
}
