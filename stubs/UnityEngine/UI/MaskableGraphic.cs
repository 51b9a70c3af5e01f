// Stand-in for the Unity engine: UnityEngine.UI.MaskableGraphic, a graphic a Mask can clip.
namespace UnityEngine.UI
{
    public abstract class MaskableGraphic : Graphic
    {
    }
}
