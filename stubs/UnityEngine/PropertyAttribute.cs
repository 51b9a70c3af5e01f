// Stand-in for the Unity engine: UnityEngine.PropertyAttribute, the base of inspector attributes.
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field, Inherited = true)]
    public abstract class PropertyAttribute : Attribute
    {
    }
}
