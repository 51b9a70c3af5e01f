/*
 * Keeps a UI image showing the global controller's background sprite. The sprite is copied once in
 * Start and again on every background event.
 */
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace GlobalGameScripts
{
    public class BackgroundGame : MonoBehaviour
    {
        [SerializeField] private Image image;

        [Inject] private IGlobalGameController globalGameController;
        
        private void Start()
        {
            globalGameController.backgroundEvent += GlobalGameController_backgroundEvent;

            // The sprite is also copied directly here, so the image is right even if no background
            // event fires after subscribing.
            image.sprite = globalGameController.BackgroundImage;
        }

        private void GlobalGameController_backgroundEvent()
        {
            image.sprite = globalGameController.BackgroundImage;
        }
    }
}
