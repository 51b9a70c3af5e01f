// Stand-in for the Unity engine: UnityEngine.Sprite, an art or sound asset (no content here).
namespace UnityEngine
{
    public class Sprite : Object
    {
    }
}
