// Stand-in for the Unity engine: UnityEngine.UI.Text, a label on the UI.
namespace UnityEngine.UI
{
    public class Text : MaskableGraphic
    {
        public virtual string text { get; set; } = string.Empty;
    }
}
