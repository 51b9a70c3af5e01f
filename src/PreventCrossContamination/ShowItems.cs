/*
 * On Start, calls ShowRandomChilds on this object with 5, 10, 15 or 20 for difficulty 0, 1, 2 or
 * 3; any other difficulty calls nothing.
 */
namespace PreventCrossContamination
{
    using UnityEngine;
    using GlobalGameScripts;
    using Zenject;

    public class ShowItems : MonoBehaviour
    {
        [Inject]
        IGlobalGameController globalGameController;

        void Start()
        {
            if (globalGameController.Difficulty == 0) gameObject.ShowRandomChilds(5);
            if (globalGameController.Difficulty == 1) gameObject.ShowRandomChilds(10);
            if (globalGameController.Difficulty == 2) gameObject.ShowRandomChilds(15);
            if (globalGameController.Difficulty == 3) gameObject.ShowRandomChilds(20);

        }
    }
}
