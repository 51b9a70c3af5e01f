/*
 * Runs the question loop of the wound scene. When the game state becomes Game, it shows a random
 * unused patient and has the remedy holder lay out remedies for it. Each answer plays a sound or
 * applies a penalty, counts correct answers, and moves to the next patient until the round is
 * over. The scenario then ends as correct only if every answer was right.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Zenject;
using UnityEngine;
using GlobalGameScripts;
using GameFeedback;

namespace InfectedWounds
{
  public class WoundedOrSickHolder : MonoBehaviour
  {
    [SerializeField] WoundedOrSick[] woundedOrSickObjects;
    [SerializeField] RemedyHolder remedyHolder;
    [SerializeField] GameObject hand;
    [SerializeField] GameObject chef;

    IGlobalGameController globalGameController;
    FeedbackSounds feedbackSounds;
    int currentQuestion;
    int amountCorrect;

    List<WoundedOrSickType> typesUsed;

    [Inject]
    public void Construct(IGlobalGameController globalGameController, FeedbackSounds feedbackSounds)
    {
      this.globalGameController = globalGameController;
      this.feedbackSounds = feedbackSounds;
    }

    void Start()
    {
      typesUsed = new List<WoundedOrSickType>();
      currentQuestion = 0;

      globalGameController.GlobalGameStateEvent += CheckIfStart;
      remedyHolder.RemedySelected += RemedyHolder_RemedySelected;
    }

    void RemedyHolder_RemedySelected(bool correct)
    {
      if (correct)
        feedbackSounds.PlaySound(feedbackSounds.Positive);
      if (!correct)
        globalGameController.Penalty(0);
      if (correct)
        amountCorrect++;

      // currentQuestion counts patients already shown, so difficulty 0 gives three questions:
      // after the third answer 3 is not below 3 and the scenario ends.
      if (currentQuestion < globalGameController.Difficulty + 3)
        SetWoundedOrSick();
      else
        globalGameController.EndScenario(amountCorrect == currentQuestion);
    }

    T GetRandomEnum<T>()
    {
      var values = Enum.GetValues(typeof(T));
      return (T)values.GetValue(UnityEngine.Random.Range(0, values.Length));
    }

    void CheckIfStart()
    {
      if (globalGameController.GlobalGameState == GlobalGameState.Game)
      {
        SetWoundedOrSick();
      }
    }

    void SetWoundedOrSick()
    {
      var random = GetRandomEnum<WoundedOrSickType>();
      // Redraws until a type not yet used this round turns up, so the enum needs at least as many
      // values as there are questions.
      while (typesUsed.Contains(random))
        random = GetRandomEnum<WoundedOrSickType>();
      typesUsed.Add(random);

      // Difficulty 0 shows two remedies: the correct one and one decoy.
      var amountRemedies = globalGameController.Difficulty + 2;
      WoundedOrSick ws = null;

      // Hides every patient while finding the one of the drawn type, which is shown again below.
      foreach (var woundedOrSick in woundedOrSickObjects)
      {
        woundedOrSick.gameObject.SetActive(false);
        if (woundedOrSick.Type == random)
          ws = woundedOrSick;
      }
      remedyHolder.SetRemedy(ws.Remedy.Type, amountRemedies);
      ws.gameObject.SetActive(true);

      hand.SetActive(ws.Group == WoundedOrSickGroup.Hand);
      chef.SetActive(ws.Group == WoundedOrSickGroup.Chef);

      currentQuestion++;
    }
  }
}
