// Stand-in for the Unity engine: UnityEngine.ScriptableObject, a data asset.
using System;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static ScriptableObject CreateInstance(Type type)
        {
            var instance = (ScriptableObject)Activator.CreateInstance(type, true);
            instance.name = string.Empty;
            return instance;
        }
    }
}
