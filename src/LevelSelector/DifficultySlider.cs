/*
 * Exposes the slider value as the chosen difficulty and mirrors it in a label. On Start it
 * restores the difficulty from the last character of the previous mission's name, which must be a
 * digit for int.Parse.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Zenject;
using Torrotec.Framework;

namespace LevelSelector
{
  public class DifficultySlider : MonoBehaviour
  {
    [SerializeField] Slider slider;
    [SerializeField] TextMeshProUGUI number;

    [Inject] IMissionService missionService;

    public int Difficulty { get { return (int)slider.value; } }
    public void Start()
    {
      var previousMission = missionService.PreviousMission;
      if (previousMission != null)
      {
        slider.value = int.Parse(previousMission.Name.Substring(previousMission.Name.Length - 1, 1));
        number.text = $"{slider.value}";
      }
    }

    public void SliderChange()
    {
      number.text = $"{slider.value}";
    }
  }
}
