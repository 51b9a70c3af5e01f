// Stand-in for the Unity engine: UnityEngine.DefaultExecutionOrder, the order in which a scene's
// components awake (lower first).
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class DefaultExecutionOrder : Attribute
    {
        public DefaultExecutionOrder(int order)
        {
            this.order = order;
        }

        public int order { get; private set; }
    }
}
