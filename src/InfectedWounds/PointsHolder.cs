/*
 * Returns the editor-set points in a new random order by sorting them on fresh GUIDs.
 */
using UnityEngine;
using System.Linq;
using System;

namespace InfectedWounds
{
  public class PointsHolder : MonoBehaviour
  {
    [SerializeField] Transform[] points;

    public Transform[] GetRandomPoints()
    {
      return points.OrderBy(a => Guid.NewGuid()).ToArray();
    }
  }
}
