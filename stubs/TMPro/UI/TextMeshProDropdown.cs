// Stand-in for TextMeshPro's dropdown (TMPro.UI.TextMeshProDropdown), a choice among text options
// shown in a TextMeshPro caption. Unlike value changes by the player (Select), setting value in
// code raises no onValueChanged; Refresh shows the chosen option in the caption.
using System.Collections.Generic;
using UnityEngine.UI;

namespace TMPro.UI
{
    public class TextMeshProDropdown : Selectable
    {
        public List<Dropdown.OptionData> options { get; set; } = new List<Dropdown.OptionData>();

        public Dropdown.DropdownEvent onValueChanged { get; set; } = new Dropdown.DropdownEvent();

        public TMP_Text captionText { get; set; }

        public int value { get; set; }

        public void Refresh()
        {
            if (captionText != null)
            {
                captionText.text = value >= 0 && value < options.Count ? options[value].text : string.Empty;
            }
        }

        /// <summary>Not a member of the original: picks an option as the player does.</summary>
        public void Choose(int index)
        {
            value = index;
            Refresh();
            onValueChanged.Invoke(index);
        }
    }
}
