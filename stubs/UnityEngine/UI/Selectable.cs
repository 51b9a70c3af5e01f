// Stand-in for the Unity engine: UnityEngine.UI.Selectable, a UI element the player can select,
// with automatic navigation to the nearest selectable above or below.
using System.Linq;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour
    {
        private Image targetImage;

        public bool interactable { get; set; } = true;

        /// <summary>The image the selectable tints; by default the Image on its object.</summary>
        public Image image
        {
            get { return targetImage != null ? targetImage : GetComponent<Image>(); }
            set { targetImage = value; }
        }

        public bool IsInteractable()
        {
            return interactable;
        }

        public virtual void Select()
        {
            if (EventSystem.current != null)
            {
                EventSystem.current.SetSelectedGameObject(gameObject);
            }
        }

        public Selectable FindSelectableOnUp()
        {
            return Nearest(1);
        }

        public Selectable FindSelectableOnDown()
        {
            return Nearest(-1);
        }

        private Selectable Nearest(int direction)
        {
            var y = transform.position.y;
            return FindObjectsOfType<Selectable>()
                .Where(s => s != this && s.interactable && (s.transform.position.y - y) * direction > 0)
                .OrderBy(s => Vector3.Distance(s.transform.position, transform.position))
                .FirstOrDefault();
        }
    }
}
