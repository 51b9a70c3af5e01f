/*
 * Picks the background sprite for the running quiz topic and hands it to the game controller at
 * Start.
 */
namespace Quiz
{
    using GlobalGameScripts;
    using Torrotec.Framework;
    using System;
    using System.Linq;
    using UnityEngine;
    using Zenject;

    [Serializable]
    public class Background
    {
        public string MissionName;
        public Sprite BackgroundImage;
    }

    public class QuizBackgrounds : MonoBehaviour
    {
        [SerializeField] private Background[] backgrounds;
        [Inject] private IGlobalGameController globalGameController;
        [Inject] private IMissionService missionService;

        // Use this for initialization
        private void Start()
        {
            string missionName = "Quiz.InfectedProtection";
            if (missionService != null && missionService.LoadedMission != null)
            {
                // Cutting the last four characters removes the level suffix: Quiz.HACCP_2.3
                // becomes Quiz.HACCP, which is matched against each entry's MissionName.
                missionName = missionService.LoadedMission.Name.Substring(0, missionService.LoadedMission.Name.Length - 4);
            }
            // The first entry with that name supplies the sprite.
            Sprite image = backgrounds.Where((bg) => bg.MissionName == missionName).FirstOrDefault().BackgroundImage;
            globalGameController.SetBackground(image);
        }
    }
}
