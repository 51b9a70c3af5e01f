/*
 * Shows or hides its GameObject to match one configured global game state and checks again on
 * every state event. It can be limited to showing only once, with later shows passed on to another
 * CanvasGroup. ActiveEvent reports each change this object applies.
 */
using Torrotec.Framework;
using UnityEngine;
using Zenject;

namespace GlobalGameScripts
{
    public class CanvasGroup : MonoBehaviour
    {
        [Inject] private IGlobalGameController globalGameController;

        [SerializeField] private GlobalGameState visibleAtGameState;
        [SerializeField] private bool visibleAtStartGameState;
        [SerializeField] private bool showOnlyOnce;
        [SerializeField] private GlobalGameScripts.CanvasGroup showInstead;

        private bool alreadyBeenVisible;

        public ActiveEventHandler ActiveEvent;

        private void Start()
        {
            ActiveCheck();
            globalGameController.GlobalGameStateEvent += ActiveCheck;
        }

        private void ActiveCheck()
        {
            // The object is visible only when the state matches and visibleAtStartGameState is
            // set; with that flag off, ActiveCheck always hides it.
            if (globalGameController.GlobalGameState == visibleAtGameState && visibleAtStartGameState)
            {
                SetActive(true);
            }
            else
            {
                SetActive(false);
            }
        }

        public void Toggle()
        {
            SetActive(!gameObject.activeSelf);
        }

        public void SetActive(bool active)
        {
            // A second show of a show-once group goes to showInstead, if one is set, and neither
            // changes this object nor raises ActiveEvent; hiding always goes through.
            if (active && alreadyBeenVisible && showOnlyOnce)
            {
                if (showInstead != null)
                {
                    showInstead.SetActive(active);
                }

                return;
            }

            if (active)
            {
                alreadyBeenVisible = true;
            }

            gameObject.SetActive(active);

            if (ActiveEvent != null)
            {
                ActiveEvent(active);
            }
        }
    }
}
