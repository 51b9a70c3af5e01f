// Stand-in for the Unity engine: UnityEngine.EventSystems.IDragHandler, called by the player or a test as a drag moves.
namespace UnityEngine.EventSystems
{
    public interface IDragHandler : IEventSystemHandler
    {
        void OnDrag(PointerEventData eventData);
    }
}
