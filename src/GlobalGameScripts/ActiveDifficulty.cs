/*
 * Deactivates its GameObject on each global game state event while the current difficulty is below
 * the configured threshold.
 */
using UnityEngine;
using Zenject;

namespace GlobalGameScripts
{
    public class ActiveDifficulty : MonoBehaviour
    {
        [SerializeField] private int ActiveIfDifficultyIsGreaterThan;

        [Inject] private IGlobalGameController globalGameController;
        
        private void Start()
        {
            globalGameController.GlobalGameStateEvent += CheckIfActive;
        }

        private void CheckIfActive()
        {
            // A difficulty equal to the threshold keeps the object active, and nothing here ever
            // reactivates it.
            if (globalGameController.Difficulty < ActiveIfDifficultyIsGreaterThan)
            {
                gameObject.SetActive(false);
            }
        }
    }
}
