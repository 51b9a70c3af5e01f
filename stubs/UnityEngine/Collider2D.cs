// Stand-in for the Unity engine: UnityEngine.Collider2D, a 2D shape that reports overlaps with
// other shapes to its object's behaviours (OnTriggerEnter2D/OnTriggerExit2D) when either shape is
// a trigger; see Physics2D.
using System.Linq;

namespace UnityEngine
{
    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }

        public Vector2 offset { get; set; }

        /// <summary>The shape's corners in its object's local space.</summary>
        internal abstract Vector2[] LocalShape { get; }

        internal Vector2[] WorldShape
        {
            get { return LocalShape.Select(p => (Vector2)transform.TransformPoint(p + offset)).ToArray(); }
        }
    }
}
