/*
 * A step indicator that shows its child, checked each frame, once CurrentStep is past its step
 * index, so step 0 lights up after the first right pick.
 */
using Torrotec.Framework;
using UnityEngine;
using Zenject;

namespace HACCPExplain
{
    public class Step : MonoBehaviour
    {
        [SerializeField]
        private int step;

        [SerializeField]
        private GameObject child;

        [Inject]
        private GameController gameController;

        private void Update()
        {
            if (step < gameController.CurrentStep)
            {
                child.SetActive(true);
            }
            else
            {
                child.SetActive(false);
            }
        }
    }
}
