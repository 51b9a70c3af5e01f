/*
 * Applies a localized key and face color to one spawned feedback text, rebuilds the text mesh
 * every frame, and lets Destroy remove its own GameObject.
 */
using Torrotec.Framework;
using UnityEngine;
using UnityEngine.UI;

namespace GameFeedback
{
    public class FeedbackTextAnimation : MonoBehaviour
    {
        [SerializeField]
        private LocalizedTextMeshPro text;

        public void SetText(string key, Color color)
        {
            text.Key = key;
            text.faceColor = color;
        }

        public void Destroy() => Destroy(gameObject);

        public void Update()
        {
            text.SetAllDirty();
        }
    }
}
