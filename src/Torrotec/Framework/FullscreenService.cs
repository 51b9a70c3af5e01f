/*
 * Sets up the fullscreen icon once, at Start. SetFullscreenSprite hides the icon when
 * ShouldShowFullScreen is false. Otherwise it shows the exit sprite while the screen is fullscreen
 * and the enter sprite when it is not. ShouldShowFullScreen returns a constant false, so the image
 * ends up hidden.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Torrotec.Framework
{
    /// <summary>
    /// Service to be used to request fullscreen mode on WebGL builds.
    /// </summary>
    public class FullscreenService : MonoBehaviour
    {
        [SerializeField]
        Image fullscreenImage;

        [SerializeField]
        Sprite enterFullscreen;

        [SerializeField]
        Sprite exitFullscreen;

        public bool IsFullScreen
        {
            get
            {
                return true;
            }
        }

        public bool ShouldShowFullScreen
        {
            get
            {
                return false;
            }
        }

        public void Start()
        {
            SetFullscreenSprite();
        }

        public void ToggleFullScreen()
        {
        }

        private void SetFullscreenSprite()
        {
            if (!ShouldShowFullScreen)
            {
                fullscreenImage.gameObject.SetActive(false);
                return;
            }

            fullscreenImage.gameObject.SetActive(true);

            // The icon offers the opposite of the current window state.
            if (Screen.fullScreen)
            {
                fullscreenImage.sprite = exitFullscreen;
            }
            else
            {
                fullscreenImage.sprite = enterFullscreen;
            }
        }
    }
}
