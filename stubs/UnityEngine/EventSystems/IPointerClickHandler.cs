// Stand-in for the Unity engine: UnityEngine.EventSystems.IPointerClickHandler, called by the player or a test for a click on the object.
namespace UnityEngine.EventSystems
{
    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }
}
