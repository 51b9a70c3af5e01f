/*
 * One of two answer buttons. Each frame it shows the controller's top or bottom key, chosen by the
 * top flag, and a click submits the key it shows.
 */
using HACCPExplain;
using Torrotec.Framework;
using UnityEngine;
using Zenject;

namespace HACCPExplain
{
    public class Choise : MonoBehaviour
    {
        [Inject]
        private GameController gameController;

        [SerializeField]
        private LocalizedTextMeshPro key;

        [SerializeField]
        private bool top;

        public void Click()
        {
            gameController.CheckIfCorrect(key.Key);
        }

        private void Update()
        {
            key.Key = top ? gameController.TopTranslationKey : gameController.DownTranslationKey;
        }
    }
}
