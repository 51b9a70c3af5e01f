/*
 * Spawns a floating feedback text for each ShowTextFeedbackEvent from the controller. The prefab
 * is created through the Zenject container, so its injections are filled, and is then placed under
 * this object.
 */
using GlobalGameScripts;
using UnityEngine;
using Zenject;

namespace GameFeedback
{
    public class FeedbackText : MonoBehaviour
    {
        [SerializeField]
        private FeedbackTextAnimation feedbackTextAnimation;

        [Inject]
        private IGlobalGameController globalGameController;

        [Inject]
        private DiContainer container;

        private void Start()
        {
            globalGameController.ShowTextFeedbackEvent += GlobalGameController_ShowTextFeedbackEvent;
        }

        private void GlobalGameController_ShowTextFeedbackEvent(string key, Color color)
        {
            FeedbackTextAnimation animation = container.InstantiatePrefabForComponent<FeedbackTextAnimation>(feedbackTextAnimation);
            animation.SetText(key, color);
            // Passing false keeps the prefab's local layout instead of its world position.
            animation.transform.SetParent(transform, false);
        }
    }
}
