// Stand-in for TextMeshPro (TMPro.TextMeshProUGUI), a label on the UI.
namespace TMPro
{
    public class TextMeshProUGUI : TMP_Text
    {
    }
}
