// Stand-in for the Unity engine: UnityEngine.EventSystems.IPointerDownHandler, called by the player or a test when the pointer goes down on the object.
namespace UnityEngine.EventSystems
{
    public interface IPointerDownHandler : IEventSystemHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }
}
