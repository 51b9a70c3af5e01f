// Stand-in for the Unity engine: UnityEngine.UI.InputField, a text field; setting text raises
// onValueChanged.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class InputField : Selectable
    {
        [Serializable]
        public class OnChangeEvent : UnityEvent<string>
        {
        }

        private string current = string.Empty;

        public OnChangeEvent onValueChanged { get; set; } = new OnChangeEvent();

        public bool isFocused { get; private set; }

        public string text
        {
            get { return current; }
            set
            {
                var text = value ?? string.Empty;
                if (current != text)
                {
                    current = text;
                    onValueChanged.Invoke(text);
                }
            }
        }

        public void ActivateInputField()
        {
            isFocused = true;
        }
    }
}
