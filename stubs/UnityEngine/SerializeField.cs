// Stand-in for the Unity engine: UnityEngine.SerializeField, marks a private field as serialized
// (kept in scenes and prefabs, copied by Instantiate, read by JsonUtility).
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }
}
