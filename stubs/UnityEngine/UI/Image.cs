// Stand-in for the Unity engine: UnityEngine.UI.Image, a sprite on the UI.
namespace UnityEngine.UI
{
    public class Image : MaskableGraphic
    {
        public Sprite sprite { get; set; }

        public float fillAmount { get; set; } = 1;
    }
}
