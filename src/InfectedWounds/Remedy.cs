/*
 * A selectable remedy that can fly in along x to a target local position. SetRemedyPoint places it
 * 1000 units left of the target, and Update moves it there while the game state is Game, then
 * clears the target. Reset restores the start position and draws a new random speed. Select raises
 * RemedySelectedEvent with the remedy's type.
 */
using System;
using UnityEngine;
using Zenject;
using GlobalGameScripts;
using GameFeedback;

namespace InfectedWounds
{
  public class Remedy : MonoBehaviour
  {
    [SerializeField] RemedyType type;
    [Inject] IGlobalGameController globalGameController;

    public Action<RemedyType> RemedySelectedEvent;

    /// <summary>
    /// Vector3.zero stands for no pending target.
    /// </summary>
    Vector3 RemedyPoint = Vector3.zero;
    float speed;
    Vector3 startPosition;

    public RemedyType Type { get { return type; } }

    void Awake()
    {
      startPosition = transform.localPosition;
      Reset();
    }
    public void Reset()
    {
      // At 900 to 1000 units per second, the 1000-unit flight-in takes about one second.
      speed = UnityEngine.Random.Range(900f, 1000f);
      RemedyPoint = Vector3.zero;
      transform.localPosition = startPosition;
    }

    public void SetRemedyPoint(Vector3 point)
    {
      RemedyPoint = point;
      transform.localPosition = new Vector3(RemedyPoint.x - 1000, RemedyPoint.y);
    }

    void Update()
    {
      if (RemedyPoint == Vector3.zero)
        return;
      if (globalGameController.GlobalGameState != GlobalGameState.Game)
        return;

      var step = speed * Time.deltaTime; // calculate distance to move

      transform.localPosition = Vector3.MoveTowards(transform.localPosition, RemedyPoint, step);
      if (transform.localPosition == RemedyPoint)
        RemedyPoint = Vector3.zero;
    }

    public void Select()
    {
      if (RemedySelectedEvent != null)
        RemedySelectedEvent(type);
    }
  }
}
