/*
 * Randomly swaps the positions of this object's children once at startup.
 */
using UnityEngine;

namespace GlobalGameScripts
{
    public class RandomlySwitchPositionOfChilds : MonoBehaviour
    {
        private void Start()
        {
            gameObject.RandomlySwitchTransformOfChilds();
        }
    }
}
