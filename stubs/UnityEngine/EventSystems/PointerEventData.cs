// Stand-in for the Unity engine: UnityEngine.EventSystems.PointerEventData, a pointer event.
namespace UnityEngine.EventSystems
{
    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem)
        {
        }

        public Vector2 position { get; set; }

        public Camera pressEventCamera { get; set; }
    }
}
