// Stand-in for the Unity engine: UnityEngine.RectTransform, a transform with a rectangle laid out
// against its parent's rectangle by anchors. The anchored position is the local position.
namespace UnityEngine
{
    public class RectTransform : Transform
    {
        public enum Axis
        {
            Horizontal,
            Vertical
        }

        public Vector2 sizeDelta { get; set; } = new Vector2(100, 100);

        public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);

        public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);

        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);

        public Vector2 anchoredPosition
        {
            get { return localPosition; }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }

        private Vector2 ParentSize
        {
            get { return parent is RectTransform rect ? rect.rect.size : Vector2.zero; }
        }

        public Rect rect
        {
            get
            {
                var parentSize = ParentSize;
                var size = new Vector2(parentSize.x * (anchorMax.x - anchorMin.x) + sizeDelta.x, parentSize.y * (anchorMax.y - anchorMin.y) + sizeDelta.y);
                return new Rect(-pivot.x * size.x, -pivot.y * size.y, size.x, size.y);
            }
        }

        public Vector2 offsetMin
        {
            get { return anchoredPosition - Vector2.Scale(sizeDelta, pivot); }
            set
            {
                var offset = value - offsetMin;
                sizeDelta -= offset;
                anchoredPosition += Vector2.Scale(offset, Vector2.one - pivot);
            }
        }

        public Vector2 offsetMax
        {
            get { return offsetMin + sizeDelta; }
            set
            {
                var offset = value - offsetMax;
                sizeDelta += offset;
                anchoredPosition += Vector2.Scale(offset, pivot);
            }
        }

        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            var parentSize = ParentSize;
            var delta = sizeDelta;
            if (axis == Axis.Horizontal)
            {
                delta.x = size - parentSize.x * (anchorMax.x - anchorMin.x);
            }
            else
            {
                delta.y = size - parentSize.y * (anchorMax.y - anchorMin.y);
            }
            sizeDelta = delta;
        }

        internal override void CopyFrom(Transform other)
        {
            base.CopyFrom(other);
            if (other is RectTransform rect)
            {
                sizeDelta = rect.sizeDelta;
                anchorMin = rect.anchorMin;
                anchorMax = rect.anchorMax;
                pivot = rect.pivot;
            }
        }
    }
}
