// Stand-in for TextMeshPro (TMPro.FontStyles), the style of a label's text.
namespace TMPro
{
    public enum FontStyles
    {
        Normal = 0,
        Italic = 2
    }
}
