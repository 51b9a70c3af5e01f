// Stand-in for the Unity engine: UnityEngine.UI.LayoutElement, size wishes for a layout group.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class LayoutElement : UIBehaviour
    {
        public float minWidth { get; set; } = -1;
    }
}
