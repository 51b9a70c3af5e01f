// Stand-in for the Unity engine: UnityEngine.UI.Toggle, an on/off switch; a click flips it.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Toggle : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        private bool on = true;

        public ToggleEvent onValueChanged { get; set; } = new ToggleEvent();

        public bool isOn
        {
            get { return on; }
            set
            {
                if (on != value)
                {
                    on = value;
                    onValueChanged.Invoke(value);
                }
            }
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (IsActive() && IsInteractable())
            {
                isOn = !isOn;
            }
        }
    }
}
