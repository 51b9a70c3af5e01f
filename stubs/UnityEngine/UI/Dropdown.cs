// Stand-in for the Unity engine: UnityEngine.UI.Dropdown, a choice among text options; setting
// value raises onValueChanged.
using System;
using System.Collections.Generic;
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

        public int value
        {
            get { return current; }
            set
            {
                var clamped = Mathf.Clamp(value, 0, Math.Max(0, options.Count - 1));
                if (current != clamped)
                {
                    current = clamped;
                    onValueChanged.Invoke(clamped);
                }
            }
        }

        /// <summary>
        /// Show and Hide are empty in this stub. In Unity they open and close the list of options.
        /// </summary>
        public void Show()
        {
        }

        public void Hide()
        {
        }
    }
}
