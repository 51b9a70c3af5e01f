// Stand-in for the Unity engine: UnityEngine.UI.LayoutElement, size wishes for a layout group.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class LayoutElement : UIBehaviour
    {
        public float preferredHeight { get; set; } = -1;

        public float preferredWidth { get; set; } = -1;

        public bool ignoreLayout { get; set; }
    }
}
