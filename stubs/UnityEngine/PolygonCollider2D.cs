// Stand-in for the Unity engine: UnityEngine.PolygonCollider2D, a polygon given by its points;
// without points, the rectangle of its RectTransform (the outline of a sprite that fills it).
namespace UnityEngine
{
    public class PolygonCollider2D : Collider2D
    {
        public Vector2[] points { get; set; }

        internal override Vector2[] LocalShape
        {
            get
            {
                if (points != null)
                {
                    return points;
                }
                var rect = transform is RectTransform rectTransform ? rectTransform.rect : new Rect(-0.5f, -0.5f, 1, 1);
                return new[] { new Vector2(rect.xMin, rect.yMin), new Vector2(rect.xMin, rect.yMax), new Vector2(rect.xMax, rect.yMax), new Vector2(rect.xMax, rect.yMin) };
            }
        }
    }
}
