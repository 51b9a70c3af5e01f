// Stand-in for the Unity engine: UnityEngine.PlayerPrefsException, preferences that could not be
// saved.
using System;

namespace UnityEngine
{
    public class PlayerPrefsException : Exception
    {
    }
}
