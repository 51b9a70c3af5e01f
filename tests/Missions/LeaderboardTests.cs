/*
 * Plays scored missions as two users, then builds the leaderboard scene in code and checks its
 * rows. It checks all scores of the first mission first, then the scores of the mission chosen in
 * the dropdown.
 */
using System;
using System.Linq;
using Torrotec.Framework;
using Torrotec.Framework.Controllers;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Zenject;

namespace Game.Tests.Missions
{
    public class LeaderboardTests
    {
        [Fact]
        public void TheLeaderboardListsTheScoresOfTheMissionChosenInItsDropdown()
        {
            using (var run = new GameRun())
            {
                Play.LogIn(run);
                // The first user scores 400 and 700 on mission 1; the second user then scores 500
                // on mission 1 and 800 on mission 3.
                Play.Mission(run, 1, MissionResult.Completed, 400);
                Play.Mission(run, 1, MissionResult.Completed, 700);
                run.Container.Resolve<IPlayerService>().Logout(SessionEndType.Standard);
                Play.LogIn(run, Play.Ben);
                Play.Mission(run, 1, MissionResult.Completed, 500);
                Play.Mission(run, 3, MissionResult.Completed, 800);

                // The row prefab is built once and handed to the board, which creates one row from
                // it per score.
                var row = Engine.Prefab("Score", typeof(RectTransform), typeof(ScoreItemController));
                var item = row.GetComponent<ScoreItemController>();
                item.MissionIcon = Play.Child<Image>(row, "Icon");
                item.PlayerName = Play.Child<Text>(row, "Player");
                item.Score = Play.Child<Text>(row, "Score");
                item.Date = Play.Child<Text>(row, "Date");
                GameObject content = null;
                Dropdown dropdown = null;
                // content and dropdown are only assigned when the scene is built, so they are read
                // after Play.Load.
                Engine.Scenes[run.Scenes.LeaderboardScene] = () =>
                {
                    new GameObject("SceneContext").AddComponent<SceneContext>();
                    var board = new GameObject("Leaderboard").AddComponent<LeaderboardController>();
                    content = Play.Child<RectTransform>(board.gameObject, "Content").gameObject;
                    dropdown = Play.Child<Dropdown>(board.gameObject, "Missions");
                    dropdown.onValueChanged.AddListener(i => board.OnSelectMission());
                    Engine.Serialize(board, "scorePrefab", row);
                    Engine.Serialize(board, "missionSelection", dropdown);
                    Engine.Serialize(board, "scoreContent", content);
                };
                Play.Load(run, run.Scenes.LeaderboardScene);
                Func<string[]> rows = () => content.GetComponentsInChildren<ScoreItemController>().Select(r => r.PlayerName.text + " " + r.Score.text + " " + r.Date.text).ToArray();
                var today = " " + DateTime.UtcNow.ToString("dd-MM-yyyy");

                // Rows are ordered by score, highest first, across both players, each with today's
                // UTC date written as dd-MM-yyyy.
                Assert.Equal(new[] { "Anna Cook 700" + today, "Ben Baker 500" + today, "Anna Cook 400" + today }, rows());
                // Setting the value raises onValueChanged, which makes the board reload. Index 2
                // selects the mission whose only score is the second user's 800.
                dropdown.value = 2;
                run.RunUntil(() => rows().Length == 1);
                Assert.Equal("Ben Baker 800" + today, rows().Single());
            }
        }
    }
}
