// Stand-in for TextMeshPro (TMPro.TMP_Text), the base of TextMeshPro labels; nothing is drawn.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public abstract class TMP_Text : MaskableGraphic
    {
        public virtual string text { get; set; } = string.Empty;

        public FontStyles fontStyle { get; set; }

        public Color faceColor { get; set; } = Color.white;
    }
}
