/*
 * Shows the leaderboard for one mission at a time. At injection, the dropdown is filled with the
 * names of enabled missions and the first view is built. OnSelectMission clears the score rows,
 * looks up the mission by the selected option's text and adds one prefab row per score. Back loads
 * the main menu and unloads this scene.
 */
using System.Collections.Generic;
using Torrotec.Framework.Models;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Torrotec.Framework.Controllers
{
    public class LeaderboardController : MonoBehaviour
    {
        [SerializeField]
	    private GameObject scorePrefab;

        [SerializeField]
        private Dropdown missionSelection;

        [SerializeField]
        private GameObject scoreContent;

        private IMissionService missionService;
        private IScoreService scoreService;
        private SceneControl sceneControl;

        [Inject]
        public void MonoConstructor(IMissionService missionService, IScoreService scoreService, SceneControl sceneControl)
        {
            this.missionService = missionService;
            this.scoreService = scoreService;
            this.sceneControl = sceneControl;

            // The dropdown is filled first because OnSelectMission reads its selected option; with
            // no enabled missions, indexing the options goes out of range.
            this.SetMissionSelectionDropdown(missionService);
            this.OnSelectMission();
        }

        public void OnSelectMission()
        {
            foreach (Transform mychild in this.scoreContent.transform)
            {
                // Destroy is deferred to the end of the frame, so the old rows are still children
                // while the new ones are added.
                Destroy(mychild.gameObject);
            }
            var mission = this.missionService.GetMission(this.missionSelection.options[missionSelection.value].text);

            var scores = this.scoreService.Scores(mission);
            foreach (var scoreItem in scores)
            {
                var scoreObj = Instantiate(this.scorePrefab);
                var itemController = scoreObj.GetComponent<ScoreItemController>();

                itemController.MissionIcon.sprite = scoreItem.Mission.GetMissionIcon();
                itemController.PlayerName.text = scoreItem.User.DisplayName;
                // N0 gives no decimals and the culture's group separator, e.g. 12345 becomes
                // 12,345 in English.
                itemController.Score.text = scoreItem.Score.ToString("N0");
                itemController.Date.text = scoreItem.DateTimeOfScore.ToString("dd-MM-yyyy");

                // Passing false keeps the prefab's local layout values instead of preserving its
                // world position.
                scoreObj.transform.SetParent(this.scoreContent.transform, false);
            }
        }

        public void OnClickBack()
        {
            this.sceneControl.Loader.EnqueueSceneForLoading(this.sceneControl.Scenes.MainMenuScene);
            this.sceneControl.Loader.EnqueueSceneForUnloading(this.sceneControl.Scenes.LeaderboardScene);
            this.sceneControl.Loader.Start();
        }

	    private void SetMissionSelectionDropdown(IMissionService missionService)
	    {
		    var options = new List<Dropdown.OptionData>();

		    foreach (var mission in missionService.AllEnabled())
		    {
			    options.Add(new Dropdown.OptionData(mission.Name));
		    }
		    this.missionSelection.options = options;
	    }
    }
}
