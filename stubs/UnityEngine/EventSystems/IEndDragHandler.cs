// Stand-in for the Unity engine: UnityEngine.EventSystems.IEndDragHandler, called by the player or a test when a drag ends.
namespace UnityEngine.EventSystems
{
    public interface IEndDragHandler : IEventSystemHandler
    {
        void OnEndDrag(PointerEventData eventData);
    }
}
