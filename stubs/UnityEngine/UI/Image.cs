// Stand-in for the Unity engine: UnityEngine.UI.Image, a sprite on the UI.
namespace UnityEngine.UI
{
    public class Image : MaskableGraphic
    {
        public enum Type
        {
            Simple,
            Sliced
        }

        public Type type { get; set; }

        /// <summary>Sizes the image's rectangle to its sprite's.</summary>
        public void SetNativeSize()
        {
            if (sprite != null && rectTransform != null)
            {
                rectTransform.sizeDelta = sprite.rect.size;
            }
        }

        public Sprite sprite { get; set; }
    }
}
