/*
 * Editor data for one patient: its type, whether it is shown on the hand or the chef, and the
 * remedy that treats it.
 */
using UnityEngine;

namespace InfectedWounds
{
  public class WoundedOrSick : MonoBehaviour
  {
    [SerializeField] WoundedOrSickType type;
    [SerializeField] WoundedOrSickGroup group;
    [SerializeField] Remedy remedy;

    public WoundedOrSickType Type { get { return type; } }
    public WoundedOrSickGroup Group { get { return group; } }
    public Remedy Remedy { get { return remedy; } }
  }
}
