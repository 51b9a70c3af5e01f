// Stand-in for the Unity engine: UnityEngine.TouchScreenKeyboard; this machine has none.
namespace UnityEngine
{
    public class TouchScreenKeyboard
    {
        public static bool isSupported
        {
            get { return false; }
        }
    }
}
