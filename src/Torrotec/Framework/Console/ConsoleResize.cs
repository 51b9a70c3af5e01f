/*
 * Dragging this handle resizes its parent panel vertically. Pressing brings the panel to the front
 * and stores the pointer position; dragging sets the bottom offset to 0 and moves the top edge.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Torrotec.Framework.Console
{
    public class ConsoleResize : MonoBehaviour, IDragHandler, IPointerDownHandler
    {
        private RectTransform rectTransform;
        private Vector2 previousPointerPosition;

        public void Awake()
        {
            // As we are a child of BackgroundResize GameObject
            rectTransform = transform.parent.GetComponent<RectTransform>();
        }

        public void OnPointerDown(PointerEventData data)
        {
            rectTransform.SetAsLastSibling();
            RectTransformUtility.ScreenPointToLocalPointInRectangle(rectTransform, data.position, data.pressEventCamera, out previousPointerPosition);
        }

        public void OnDrag(PointerEventData data)
        {
            if (rectTransform == null)
                return;

            Vector2 localPointerPosition;
            RectTransformUtility.ScreenPointToLocalPointInRectangle(rectTransform, data.position, data.pressEventCamera, out localPointerPosition);

            // The delta is measured in the panel's local space and the top offset moves by twice
            // that amount, e.g. an upward drag of 5 units raises the top by 10.
            var delta = localPointerPosition.y - previousPointerPosition.y;

            rectTransform.offsetMin = new Vector2(rectTransform.offsetMin.x, 0);
            rectTransform.offsetMax = new Vector2(rectTransform.offsetMax.x, rectTransform.offsetMax.y + delta * 2);

            previousPointerPosition = localPointerPosition;
        }
    }
}
