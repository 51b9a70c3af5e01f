/*
 * Points the title and description texts at the loaded mission's localization keys, and uses a
 * fixed pair of keys when no mission is loaded.
 */
using Torrotec.Framework;
using UnityEngine;
using Zenject;

namespace GameFeedback
{
    public class ExplanationAndTitle : MonoBehaviour
    {
        [SerializeField]
        private LocalizedTextMeshPro title;

        [SerializeField]
        private LocalizedTextMeshPro description;

        [Inject]
        private IMissionService missionService;

        private void Start()
        {
            if (missionService.LoadedMission != null)
            {
                title.Key = missionService.LoadedMission.TitleKey;
                description.Key = missionService.LoadedMission.DescriptionKey;
            }
            else
            {
                // This fallback pair is used when the scene runs without a loaded mission.
                title.Key = "TapGame.InfectedWounds.Name";
                description.Key = "TapGame.InfectedWounds.Description";
            }
        }
    }
}
