/*
 * Activates one random child of this object during Awake.
 */
namespace GlobalGameScripts
{
    using UnityEngine;

    public class ShowRandomChild : MonoBehaviour
    {
        private void Awake()
        {
            gameObject.ShowRandomChild();
        }
    }
}
