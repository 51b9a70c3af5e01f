// Stand-in for the Unity engine: UnityEngine.UI.GridLayoutGroup, lays its children out in cells
// (no layout is computed here).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class GridLayoutGroup : UIBehaviour
    {
    }
}
