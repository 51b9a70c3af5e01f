// Stand-in for the Unity engine: UnityEngine.UI.Button. A click (OnPointerClick, called by the
// player or a test) invokes onClick when the button is active and interactable.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Button : Selectable
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();

        public void OnPointerClick(PointerEventData eventData)
        {
            if (IsActive() && IsInteractable())
            {
                onClick.Invoke();
            }
        }
    }
}
