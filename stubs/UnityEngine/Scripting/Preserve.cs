// Stand-in for the Unity engine: UnityEngine.Scripting.Preserve, keeps code from being stripped.
using System;

namespace UnityEngine.Scripting
{
    public sealed class PreserveAttribute : Attribute
    {
    }
}
