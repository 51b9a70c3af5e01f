/*
 * One clickable item in the clean-area task. Items whose difficulty is above the game's difficulty
 * are not interactable and start in their correct state. Selecting an item opens its menu and
 * raises SelectEvent. DoAction records whether the chosen action was right, swaps the visuals, and
 * plays a sound or applies a penalty. It then raises ActionEvent so the controller can decide
 * whether the task is finished.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using GlobalGameScripts;
using GameFeedback;

namespace KeepTheWorkingAreaClean
{
  public class Item : MonoBehaviour
  {
    public event Action ActionEvent;
    public event Action SelectEvent;

    IGlobalGameController globalGameController;
    FeedbackSounds feedbackSounds;

    [SerializeField] GameObject selectedMenu;
    [SerializeField] GameObject spotlight;
    [SerializeField] Button button;
    [SerializeField] Image correctState;
    [SerializeField] int difficulty;

    bool filledInCorrectly;

    /// <summary>
    /// With game difficulty 1, items of difficulty 0 and 1 are interactable and items of difficulty
    /// 2 are not.
    /// </summary>
    public bool Interactable { get { return difficulty <= globalGameController.Difficulty; } }
    public bool FilledInCorrectly { get { return filledInCorrectly; } }
    public bool FilledIn { get; private set; }

    [Inject]
    public void Construct(IGlobalGameController globalGameController, FeedbackSounds feedbackSounds)
    {
      this.globalGameController = globalGameController;
      this.feedbackSounds = feedbackSounds;
    }

    void Start()
    {
      FilledIn = false;
      button.interactable = Interactable;
      button.image.gameObject.SetActive(Interactable);
      correctState.gameObject.SetActive(!Interactable);
      correctState.color = new Color(1, 1, 1, 0.5f);
      selectedMenu.SetActive(false);
      spotlight.SetActive(false);
    }

    public void SelectItem()
    {
      selectedMenu.SetActive(true);
      spotlight.SetActive(false);
      button.interactable = false;
      if (SelectEvent != null)
        SelectEvent();
    }

    public void SetInteractable(bool interactable)
    {
      button.interactable = interactable;
    }

    public void DoAction(bool correct)
    {
      if (correct)
        feedbackSounds.PlaySound(feedbackSounds.Positive);
      FilledIn = true;
      filledInCorrectly = correct;
      selectedMenu.SetActive(false);
      spotlight.SetActive(false);
      button.image.gameObject.SetActive(!correct);
      correctState.gameObject.SetActive(correct);
      // Dims the button image to half alpha once the item is answered.
      button.image.color = new Color(1, 1, 1, 0.5f);
      if (!correct)
        globalGameController.Penalty(1);

      // Raised last, after FilledIn is set, because the listener counts filled items.
      if (ActionEvent != null)
        ActionEvent();
    }
  }
}
