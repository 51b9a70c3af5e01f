// Stand-in for the Unity engine: UnityEngine.EventSystems.IBeginDragHandler, called by the player or a test when a drag starts on the object.
namespace UnityEngine.EventSystems
{
    public interface IBeginDragHandler : IEventSystemHandler
    {
        void OnBeginDrag(PointerEventData eventData);
    }
}
