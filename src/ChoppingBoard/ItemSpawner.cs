/*
 * Spawns chopping board items one at a time and scores each placement. A wrong board applies a
 * penalty and ends the scenario as lost. A right board plays the positive sound and spawns the
 * next item, until the quota for the difficulty is used up.
 */
using GameFeedback;
using GlobalGameScripts;
using System;
using UnityEngine;
using Zenject;
namespace ChoppingBoard
{
    /// <summary>
    /// Pairs a food type with a board's transform; items snap to that transform and compare its
    /// type with their own.
    /// </summary>
    [Serializable]
    public class Choppingboard
    {
        public ChoppingBoardItem.FoodType Type;
        public Transform Transform;
    }

    public class ItemSpawner : MonoBehaviour
    {
        [SerializeField]
        private ChoppingBoardItem choppingBoardItem;
        [SerializeField]
        private Choppingboard[] choppingboards;

        private IGlobalGameController globalGameController;
        private DiContainer container;
        private FeedbackSounds feedbackSounds;

        [Inject]
        public void Construct(IGlobalGameController globalGameController, DiContainer container, FeedbackSounds feedbackSounds)
        {
            this.globalGameController = globalGameController;
            this.container = container;
            this.feedbackSounds = feedbackSounds;
        }

        private int amount;
        void Start()
        {
            // The first item is spawned before amount is set, which works because amount is read
            // only when an item is placed.
            AddChoppingBoardItem();

            // A difficulty outside 0 to 3 leaves amount at 0, so the first correct placement ends
            // the scenario as won.
            if (globalGameController.Difficulty == 0)
            {
                amount = 5;
            }

            if (globalGameController.Difficulty == 1)
            {
                amount = 7;
            }

            if (globalGameController.Difficulty == 2)
            {
                amount = 10;
            }

            if (globalGameController.Difficulty == 3)
            {
                amount = 10;
            }
        }

        private void AddChoppingBoardItem()
        {
            // Creating the item through the container fills its injected fields, which it needs in
            // order to read the difficulty.
            var instance = container.InstantiatePrefabForComponent<ChoppingBoardItem>(choppingBoardItem);
            instance.SetChoppinBoards(choppingboards);
            instance.placedEvent += Item_placedEvent;
            instance.transform.SetParent(transform, false);
        }

        private void Item_placedEvent(bool correct)
        {
            if (!correct)
            {
                globalGameController.Penalty(0);
                globalGameController.EndScenario(false);
            }
            else
            {
                feedbackSounds.PlaySound(feedbackSounds.Positive);
                // At difficulty 0 amount starts at 5: each of the first four correct placements
                // spawns a new item, and the fifth takes it to 0 and ends the scenario.
                amount--;
                if (amount <= 0)
                {
                    globalGameController.EndScenario(true);
                }
                else
                {
                    AddChoppingBoardItem();
                }
            }
        }
    }
}
