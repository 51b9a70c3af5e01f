/*
 * A shelf's cleaning type and its snap points, set in the editor and read by materials.
 */
using UnityEngine;

namespace HandlingStorage
{
  public class Shelf : MonoBehaviour
  {
    [SerializeField] CleaningType cleaningType;
    [SerializeField] SnapPoint[] snapPoints;

    public SnapPoint[] SnapPoints { get { return snapPoints; } }
    public CleaningType CleaningType { get { return cleaningType; } }
  }
}
