// Stand-in for TextMeshPro (TMPro.TMP_InputField), a text field; setting text raises
// onValueChanged; ActivateInputField gives it the keyboard focus.
using System;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_InputField : Selectable
    {
        public enum ContentType
        {
            Standard,
            Password
        }

        [Serializable]
        public class OnChangeEvent : UnityEvent<string>
        {
        }

        private string current = string.Empty;

        public OnChangeEvent onValueChanged { get; set; } = new OnChangeEvent();

        public ContentType contentType { get; set; }

        public int caretPosition { get; set; }

        public bool isFocused { get; private set; }

        public string text
        {
            get { return current; }
            set
            {
                // As in TextMeshPro, null is compared before it becomes empty: null set on an empty
                // field raises onValueChanged("").
                if (current != value)
                {
                    current = value ?? string.Empty;
                    onValueChanged.Invoke(current);
                }
            }
        }

        public void ActivateInputField()
        {
            isFocused = true;
        }

        public void DeactivateInputField()
        {
            isFocused = false;
        }

        /// <summary>Redraws the field's text; nothing is drawn here.</summary>
        public void ForceLabelUpdate()
        {
        }
    }
}
