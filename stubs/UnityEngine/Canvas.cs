// Stand-in for the Unity engine: UnityEngine.Canvas, the root of a UI (nothing is drawn here).
namespace UnityEngine
{
    public class Canvas : Behaviour
    {
        public static void ForceUpdateCanvases()
        {
        }
    }
}
