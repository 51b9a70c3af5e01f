// Stand-in for the Unity engine: UnityEngine.BoxCollider2D, a rectangle around the offset.
namespace UnityEngine
{
    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;

        internal override Vector2[] LocalShape
        {
            get
            {
                float x = size.x / 2, y = size.y / 2;
                return new[] { new Vector2(-x, -y), new Vector2(-x, y), new Vector2(x, y), new Vector2(x, -y) };
            }
        }
    }
}
