// Stand-in for the Unity engine: UnityEngine.EventSystems.EventSystem, the UI's input hub: which
// object is selected. The first one enabled is current.
namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
        public static EventSystem current { get; set; }

        public GameObject currentSelectedGameObject { get; private set; }

        public bool sendNavigationEvents { get; set; } = true;

        public void SetSelectedGameObject(GameObject selected)
        {
            currentSelectedGameObject = selected;
        }

        private void OnEnable()
        {
            if (current == null)
            {
                current = this;
            }
        }

        private void OnDisable()
        {
            if (current == this)
            {
                current = null;
            }
        }
    }
}
