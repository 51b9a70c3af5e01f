/*
 * Hands the scene's background sprite to the controller in Awake; the controller stores it and
 * raises backgroundEvent.
 */
using UnityEngine;
using Torrotec.Framework;
using Zenject;

namespace GlobalGameScripts
{
    public class GlobalGameSettings : MonoBehaviour
    {
        [Inject]
        private IGlobalGameController globalGameController;

        [SerializeField]
        private Sprite BackgroundImage;

        private void Awake()
        {
            globalGameController.SetBackground(BackgroundImage);
        }
    }
}
