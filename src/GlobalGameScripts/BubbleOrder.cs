/*
 * Each ShowNext call reveals the first SmallBubble, in serialized order, whose ShowBubble is
 * false. Once all of them are shown, the call does nothing.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GlobalGameScripts
{
    public class BubbleOrder : MonoBehaviour
    {
        [SerializeField] private SmallBubble[] bubbles;

        public void ShowNext()
        {
            foreach (SmallBubble bubble in bubbles)
            {
                if (!bubble.ShowBubble)
                {
                    bubble.Show();
                    break;
                }
            }
        }
    }
}
