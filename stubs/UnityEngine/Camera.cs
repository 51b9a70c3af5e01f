// Stand-in for the Unity engine: UnityEngine.Camera. The UI here is a screen-space overlay, which
// needs no camera, so events carry none.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
    }
}
