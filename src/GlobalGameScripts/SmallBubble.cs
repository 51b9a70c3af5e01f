/*
 * Switches between a placeholder object and a bubble. Start shows the placeholder and hides the
 * bubble, Show reverses that, and ShowBubble reports whether the bubble is active.
 */
namespace GlobalGameScripts
{
    using UnityEngine;

    public class SmallBubble : MonoBehaviour
    {
        [SerializeField]
        private GameObject unknown, bubble;

        public bool ShowBubble {
            get {
                return bubble.activeSelf;
            }
        }

        // Use this for initialization
        void Start()
        {
            bubble.SetActive(false);
            unknown.SetActive(true);
        }

        public void Show()
        {
            bubble.SetActive(true);
            unknown.SetActive(false);
        }
    }
}
