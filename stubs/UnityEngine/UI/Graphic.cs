// Stand-in for the Unity engine: UnityEngine.UI.Graphic, a UI element that draws (nothing is drawn
// here: only its colour is kept).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(CanvasRenderer))]
    public abstract class Graphic : UIBehaviour
    {
        public virtual Color color { get; set; } = Color.white;

        public RectTransform rectTransform
        {
            get { return transform as RectTransform; }
        }

        /// <summary>Marks the graphic for redrawing; nothing is drawn here.</summary>
        public void SetAllDirty()
        {
        }
    }
}
