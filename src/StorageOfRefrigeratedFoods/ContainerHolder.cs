namespace StorageOfRefrigeratedFoods
{
    using System.Collections.Generic;
    using System.Linq;
    using UnityEngine;

    /// <summary>
    /// Holds the slots that containers snap to; a slot is empty while no container of this holder
    /// stands on it.
    /// </summary>
    public class ContainerHolder : MonoBehaviour
    {
        [SerializeField] private Transform[] snapPoints;

        public IEnumerable<Vector3> SnapPositions { get { return snapPoints.Select(p => p.position); } }

        public bool IsPositionEmpty(Vector3 position)
        {
            return !GetComponentsInChildren<Container>().Any(c => c.transform.position == position);
        }
    }
}
