// Stand-in for the Unity engine: UnityEngine.EventSystems.BaseEventData, an input event.
namespace UnityEngine.EventSystems
{
    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem)
        {
            currentInputModule = eventSystem;
        }

        internal EventSystem currentInputModule { get; private set; }
    }
}
