// Stand-in for the Unity engine: UnityEngine.Sprite, an image asset (no pixels here: only its
// size in pixels).
namespace UnityEngine
{
    public class Sprite : Object
    {
        public Rect rect { get; set; } = new Rect(0, 0, 100, 100);
    }
}
