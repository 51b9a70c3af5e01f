// Stand-in for the Unity engine: UnityEngine.UI.Dropdown, a choice among text options; setting
// value raises onValueChanged and shows the option's text in the caption.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Dropdown : Selectable
    {
        [Serializable]
        public class OptionData
        {
            public OptionData()
            {
            }

            public OptionData(string text)
            {
                this.text = text;
            }

            public string text { get; set; }
        }

        [Serializable]
        public class DropdownEvent : UnityEvent<int>
        {
        }

        private int current;

        public List<OptionData> options { get; set; } = new List<OptionData>();

        public DropdownEvent onValueChanged { get; set; } = new DropdownEvent();

        public Text captionText { get; set; }

        public bool IsExpanded { get; private set; }

        public int value
        {
            get { return current; }
            set
            {
                var clamped = Mathf.Clamp(value, 0, Math.Max(0, options.Count - 1));
                if (current != clamped)
                {
                    current = clamped;
                    RefreshShownValue();
                    onValueChanged.Invoke(clamped);
                }
            }
        }

        public void ClearOptions()
        {
            options.Clear();
            current = 0;
            RefreshShownValue();
        }

        public void AddOptions(List<string> texts)
        {
            options.AddRange(texts.Select(t => new OptionData(t)));
            RefreshShownValue();
        }

        public void AddOptions(List<OptionData> data)
        {
            options.AddRange(data);
            RefreshShownValue();
        }

        public void RefreshShownValue()
        {
            if (captionText != null)
            {
                captionText.text = current < options.Count ? options[current].text : string.Empty;
            }
        }

        public void Show()
        {
            IsExpanded = true;
        }

        public void Hide()
        {
            IsExpanded = false;
        }
    }
}
