// Stand-in for the Unity engine: UnityEngine.UnassignedReferenceException, a serialized field left
// unset.
using System;

namespace UnityEngine
{
    public class UnassignedReferenceException : Exception
    {
        public UnassignedReferenceException(string message) : base(message)
        {
        }
    }
}
