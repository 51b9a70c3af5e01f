/*
 * Spawns tappable bubbles at random spots in a rectangle and checks that the player taps the
 * correct ones in their serialized order. Start derives spacing and a bubble count from the
 * difficulty, Spawn creates every correct bubble and then decoys, and AddBubble places each one
 * away from the others. BubbleClicked uses the index field as progress: a wrong tap costs a
 * penalty and respawns that bubble, and the last correct tap ends the scenario.
 */
using System.Collections.Generic;
using System.Linq;
using GameFeedback;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace GlobalGameScripts
{
    public class BubbleSpawner : MonoBehaviour
    {
        [SerializeField] private RectTransform rectTransfrom;
        [SerializeField] private Bubble.Parameters[] correctBubbleParameters;
        [SerializeField] private Bubble.Parameters[] falseBubbleParameters;
        [SerializeField] private Bubble bubble;
        [SerializeField] private BubbleOrder bubbleOrder;

        private IGlobalGameController globalGameController;
        private FeedbackSounds feedbackSounds;
        private Bubble.Factory bubbleFactory;

        private const float maxSize = 210f;

        private int index;
        private List<Bubble> bubbles;
        private float size;

        [Inject]
        public void Construct(IGlobalGameController globalGameController, FeedbackSounds feedbackSounds,
            Bubble.Factory bubbleFactory)
        {
            this.globalGameController = globalGameController;
            this.feedbackSounds = feedbackSounds;
            this.bubbleFactory = bubbleFactory;
        }

        private void Start()
        {
            // Difficulty 0 or 1 keeps the full spacing of 210; above that it shrinks, e.g. 210 /
            // (2 × 0.6) = 175 at difficulty 2. AddBubble scales the bubbles by the same divisor.
            size = globalGameController.Difficulty <= 1 ? maxSize : maxSize / (globalGameController.Difficulty * 0.6f);
            

            // Each difficulty level adds two bubbles beyond the correct ones; difficulty values
            // other than 0 to 3 spawn nothing.
            if (globalGameController.Difficulty == 0)
            {
                Spawn(correctBubbleParameters.Length);
            }

            if (globalGameController.Difficulty == 1)
            {
                Spawn(correctBubbleParameters.Length + 2);
            }

            if (globalGameController.Difficulty == 2)
            {
                Spawn(correctBubbleParameters.Length + 4);
            }

            if (globalGameController.Difficulty == 3)
            {
                Spawn(correctBubbleParameters.Length + 6);
            }
        }

        private void Spawn(int amount)
        {
            bubbles = new List<Bubble>();
            // This local shadows the index field, so spawning leaves tap progress at 0.
            int index = 0;
            foreach (Bubble.Parameters parameters in correctBubbleParameters)
            {
                AddBubble(parameters);
                index++;
            }

            // Extra slots take the decoys first, then copies of the correct parameters. For
            // example, with 3 correct, 2 false and an amount of 7, both decoys and copies of the
            // first two correct entries are added. A copy shares the original's Parameters
            // reference, so either one matches that step.
            foreach (Bubble.Parameters parameters in falseBubbleParameters.Concat(correctBubbleParameters))
            {
                if (index >= amount)
                {
                    break;
                }
                AddBubble(parameters);
                index++;
            }
        }

        private void AddBubble(Bubble.Parameters parameters)
        {
            Bubble newBubble = bubbleFactory.Create(parameters);

            newBubble.transform.SetParent(transform, false);

            Vector3 normalScale = Vector3.one * 0.9f;
            newBubble.transform.localScale = globalGameController.Difficulty <= 1
                ? normalScale
                : normalScale / (globalGameController.Difficulty * 0.6f);

            Vector3 position = new Vector3();
            bool foundPosition = true;
            // Picks a random point in the rect, centred on its middle, and retries while the point
            // lies within size of any placed bubble on both axes. After 100 tries the last point
            // is kept even if it overlaps.
            for (int i = 0; foundPosition && i < 100; i++)
            {
                foundPosition = false;
                float randomX = Random.Range(0f, rectTransfrom.sizeDelta.x) - rectTransfrom.sizeDelta.x * 0.5f;
                float randomY = Random.Range(0f, rectTransfrom.sizeDelta.y) - rectTransfrom.sizeDelta.y * 0.5f;
                position = new Vector3(randomX, randomY);

                foreach (Vector3 pos in bubbles.Select(q => q.gameObject.transform.localPosition))
                {
                    if (position.x > pos.x - size && position.x < pos.x + size && position.y > pos.y - size &&
                        position.y < pos.y + size)
                    {
                        foundPosition = true;
                        break;
                    }
                }
            }

            bubbles.Add(newBubble);
            newBubble.transform.localPosition = position;
            newBubble.pressentEvent += BubbleClicked;
        }

        private void BubbleClicked(Bubble bubble)
        {
            // The bubble is removed first so it no longer blocks placement; Bubble.Pressed
            // destroys its object after this handler returns.
            bubbles.Remove(bubble);
            // Once every step is tapped, a leftover bubble only disappears.
            if (index == correctBubbleParameters.Length)
            {
                return;
            }

            // Parameters are compared by reference with the next expected step. A wrong tap shows
            // its description in red, costs a penalty of 1 and respawns a bubble with the same
            // parameters somewhere else.
            if (bubble.State != correctBubbleParameters[index])
            {
                globalGameController.ShowTextFeedback(bubble.State.DescriptionKey, Color.red);
                globalGameController.Penalty(1f);
                AddBubble(bubble.State);
                return;
            }

            feedbackSounds.PlaySound(feedbackSounds.Positive);
           
            globalGameController.ShowTextFeedback(bubble.State.DescriptionKey,
                Color.white);

            bubbleOrder.ShowNext();
            index++;
            if (index == correctBubbleParameters.Length)
            {
                globalGameController.EndScenario(true);
            }
        }
    }
}
