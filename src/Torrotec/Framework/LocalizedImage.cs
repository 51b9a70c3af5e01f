using UnityEngine.UI;
using System.Linq;

namespace Torrotec.Framework
{
	/// <summary>
	/// Image that shows the sprite stored under Key for the current language. It shows no sprite
	/// until an injected service reports a language.
	/// </summary>
	public class LocalizedImage : Image
	{
		ILocalisationService localisationService;

		[UnityEngine.SerializeField] private string TranslationKey = string.Empty;

		public string Key
		{
			get { return TranslationKey; }
			set
			{
				TranslationKey = value;
				// Setting the key reloads the sprite at once, so callers need not call Refresh
				// themselves.
				Refresh();
			}
		}

		public void Refresh()
		{
			if (localisationService == null || !localisationService.IsLanguageSet)
			{
				sprite = null;
				return;
			}
			sprite = localisationService.GetSprite(Key);
		}

		/// <summary>
		/// NOTE: This method is handy when setting text in editor mode from another custom editor script.
		///
		/// Warning: Do not use this method in playmode, instead use IocContainer (Zenject) to inject this class.
		/// </summary>
		/// <param name="explicitLocalisationService"></param>
		public void InternalSetExplicit(ILocalisationService explicitLocalisationService)
		{
			if (UnityEngine.Application.isPlaying)
			{
				UnityEngine.Debug.LogWarning("Do not invoke this method in playmode.");
			}
			if (explicitLocalisationService == null || !explicitLocalisationService.IsLanguageSet)
			{
				sprite = null;
				return;
			}
			sprite = explicitLocalisationService.GetSprite(Key);
		}

		[Zenject.Inject]
		public void MonoConstructor(ILocalisationService localisationService)
		{
			this.localisationService = localisationService;
			// Every language change calls Refresh. OnDestroy removes the handler so the service
			// stops calling into a destroyed image.
			this.localisationService.OnLanguageChanged += Refresh;
			Refresh();
		}

		public void OnDestroy()
		{
			base.OnDestroy();
			if (localisationService != null)
			{
				localisationService.OnLanguageChanged -= Refresh;
			}
		}
	}
}
