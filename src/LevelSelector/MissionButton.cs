/*
 * One mission tile in the level selector: Initialize shows the active player's high score and
 * stars for the mission, and Pressed raises MissionSelectedEvent with that mission.
 */
using System;
using Torrotec.Framework;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace LevelSelector
{
  public class MissionButton : MonoBehaviour
  {
    [SerializeField] LocalizedTextMeshPro title;
    [SerializeField] TextMeshProUGUI score;
    [SerializeField] Image[] stars;
    [SerializeField] Image background;

    public Action<Mission> MissionSelectedEvent;
    Mission mission;

    public void Initialize(IScoreService scoreService, IPlayerService playerService, Mission mission)
    {
      this.mission = mission;
      var highScore = scoreService.PlayerHighScore(mission, playerService.ActivePlayer);
      // A null high score means the player has not played this mission yet.
      var participated = highScore != null;

      if (participated)
      {
        score.text = highScore.Score.ToString("N0");
      }
      else
      {
        score.text = "-";
      }

      foreach (var star in stars)
      {
        // All stars start dimmed to 30 percent alpha; each of the three thresholds is checked on
        // its own and lights its own star when reached.
        star.color = new Color(1, 1, 1, 0.3f);
      }

      if (participated)
      {
        if (highScore.Score >= mission.OneStarScore)
        {
          stars[0].color = new Color(1, 1, 1, 1f);
        }
        if (highScore.Score >= mission.TwoStarScore)
        {
          stars[1].color = new Color(1, 1, 1, 1f);
        }
        if (highScore.Score >= mission.ThreeStarScore)
        {
          stars[2].color = new Color(1, 1, 1, 1f);
        }
      }

      title.Key = mission.TitleKey;
      background.sprite = mission.GetMissionIcon();

    }

    public void Pressed()
    {
      if (MissionSelectedEvent != null)
        MissionSelectedEvent(mission);
    }
  }
}
