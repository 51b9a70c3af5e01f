/*
 * Turns on all five colour boards in Start, then calls RandomlySwitchTransformOfChilds on this
 * object with a filter that accepts only active children, so all five boards are included.
 */
using GlobalGameScripts;
using UnityEngine;
using Zenject;

namespace ChoppingBoard
{
    public class ShowChoppingBoards : MonoBehaviour
    {
        [SerializeField]
        private GameObject green;
        [SerializeField]
        private GameObject yellow;
        [SerializeField]
        private GameObject red;
        [SerializeField]
        private GameObject blue;
        [SerializeField]
        private GameObject white;

        [Inject]
        private IGlobalGameController globalGameController;

        public void Start()
        {
            green.SetActive(true);
            red.SetActive(true);
            yellow.SetActive(true);
            blue.SetActive(true);
            white.SetActive(true);
            gameObject.RandomlySwitchTransformOfChilds((g) => g.activeSelf);
        }
    }
}
