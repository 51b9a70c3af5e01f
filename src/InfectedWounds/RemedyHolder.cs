/*
 * Sets up one remedy question and reports the player's answer. SetRemedy records the correct type,
 * resets every remedy, flies the correct one to the first of the shuffled points and spreads
 * decoys over the next points. Clicking any remedy raises RemedySelected with whether its type was
 * the correct one.
 */
using System;
using UnityEngine;
using Zenject;
using System.Linq;
using GlobalGameScripts;
using GameFeedback;

namespace InfectedWounds
{
  public class RemedyHolder : MonoBehaviour
  {
    [SerializeField] Remedy[] remedies;
    [SerializeField] PointsHolder pointHolder;

    IGlobalGameController globalGameController;
    FeedbackSounds feedbackSounds;
    RemedyType CorrectRemedy;

    public event Action<bool> RemedySelected;

    [Inject]
    public void Construct(IGlobalGameController globalGameController)
    {
      this.globalGameController = globalGameController;
    }

    void Start()
    {
      foreach (var remedy in remedies)
      {
        remedy.RemedySelectedEvent += ClickedRemedy;
      }
    }

    void ClickedRemedy(RemedyType remedyType)
    {
      if (RemedySelected != null)
        RemedySelected(remedyType == CorrectRemedy);
    }

    public void SetRemedy(RemedyType type, int amountRemedies)
    {
      CorrectRemedy = type;
      var points = pointHolder.GetRandomPoints();
      foreach (var remedy in remedies)
      {
        remedy.Reset();
      }

      foreach (var remedy in remedies)
      {
        if (remedy.Type == type)
        {
          remedy.SetRemedyPoint(points[0].localPosition);
          break;
        }
      }


      //Order randomly
      remedies = remedies.OrderBy(a => Guid.NewGuid()).ToArray();

      // counter walks the points, decoy the shuffled remedies.
      var counter = 0;
      var decoy = 0;
      foreach (var point in points)
      {
        // Point 0 already holds the correct remedy, and points from amountRemedies on stay empty;
        // with amountRemedies 3, points 1 and 2 get decoys.
        if (counter == 0 || counter >= amountRemedies)
        {
          counter++;
          continue;
        }
        // Skips the correct remedy in the shuffled list so it is not placed a second time.
        if (remedies[decoy].Type == type)
          decoy++;
        remedies[decoy].SetRemedyPoint(point.localPosition);
        decoy++;
        counter++;
      }
    }
  }
}
