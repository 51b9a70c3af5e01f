// Stand-in for the Unity engine: UnityEngine.PolygonCollider2D, whose shape here is the
// rectangle of its RectTransform (the outline of a sprite that fills it).
namespace UnityEngine
{
    public class PolygonCollider2D : Collider2D
    {
        internal override Vector2[] LocalShape
        {
            get
            {
                var rect = transform is RectTransform rectTransform ? rectTransform.rect : new Rect(-0.5f, -0.5f, 1, 1);
                return new[] { new Vector2(rect.xMin, rect.yMin), new Vector2(rect.xMin, rect.yMax), new Vector2(rect.xMax, rect.yMax), new Vector2(rect.xMax, rect.yMin) };
            }
        }
    }
}
