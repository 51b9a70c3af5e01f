// Stand-in for the Unity engine: UnityEngine.UI.ScrollRect, a scrolling view of its content.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour
    {
        public RectTransform content { get; set; }

        public float verticalNormalizedPosition { get; set; } = 1;

        public float horizontalNormalizedPosition { get; set; }

        public float scrollSensitivity { get; set; } = 1;
    }
}
