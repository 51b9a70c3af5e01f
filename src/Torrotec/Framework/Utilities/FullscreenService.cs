/*
 * Shows the button that switches to the other screen mode. ShouldShowFullScreen returns false, so
 * Start hides both buttons. When shown, the windowed button appears in fullscreen and the
 * fullscreen button in windowed mode.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Torrotec.Framework.Utilities
{
	public class FullscreenService : MonoBehaviour
	{
		public bool IsFullScreen
		{
			get { return true; }
		}

		public bool ShouldShowFullScreen
		{
			get 
			{
				return false;
			}
		}

		[SerializeField]
		private Button toFullscreen;

		[SerializeField]
		private Button toWindowed; 

		public void Start()
		{
			this.SetFullscreenSprite();
		}

		public void ToggleFullScreen()
		{
		}

		private void SetFullscreenSprite()
		{
			if(!ShouldShowFullScreen)
			{
				this.toFullscreen.gameObject.SetActive(false);
				this.toWindowed.gameObject.SetActive(false);
				return;
			}
			if(Screen.fullScreen)
			{
				this.toFullscreen.gameObject.SetActive(false);
				this.toWindowed.gameObject.SetActive(true);
			}else
			{
				this.toWindowed.gameObject.SetActive(false);
				this.toFullscreen.gameObject.SetActive(true);
			}
		}
	} 
}
