// Stand-in for the Unity engine: UnityEngine.UI.GridLayoutGroup, lays its children out in cells
// (no layout is computed here: the cell size is kept).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class GridLayoutGroup : UIBehaviour
    {
        public Vector2 cellSize { get; set; } = new Vector2(100, 100);
    }
}
