using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;
using System.Linq;
using Torrotec.Framework.MessageFormat;

namespace Torrotec.Framework
{
	/// <summary>
	/// Text that shows the translation for Key, formatted with any parameters from ApplyParameters.
	/// An enabled placeholder takes precedence over both.
	/// </summary>
	public class LocalizedText : Text
	{
		[UnityEngine.SerializeField]
		private string TranslationKey = string.Empty;

		[UnityEngine.SerializeField]
		private PlaceHolderText placeHolderText = new PlaceHolderText();

		ILocalisationService localisationService;
		IMessageFormatter messageFormatter;
		IDictionary<string, object> textParameters;

		public string Key
		{
			get { return TranslationKey; }
			set
			{
				TranslationKey = value;
				// Assigning a key turns the placeholder off so that the real translation shows.
				placeHolderText.Enabled = false;
				Refresh();
			}
		}

		public PlaceHolderText PlaceHolderText { get { return placeHolderText; } }

		public void Refresh()
		{
			if (placeHolderText.Enabled)
			{
				// Mathf.Max turns a negative MaxLength into an empty string, e.g. -5 gives "" and
				// 40 gives the first 40 characters. MaxLength must not exceed
				// LoremIpsum.Get.Length, or Substring throws.
				text = LoremIpsum.Get.Substring(0, Mathf.Max(0, placeHolderText.MaxLength));
				return;
			}

			if (localisationService == null || !localisationService.IsLanguageSet)
			{
				text = "No Language set.";
				return;
			}

			// Unity reports a destroyed component as equal to null, so a late language event does
			// not write to it.
			if (this != null)
			{
				text = localisationService.GetTranslation(Key, messageFormatter, textParameters);
			}
		}

		/// <summary>
		/// Only use this method if you are sure you need to apply certain simple text replacements
		/// of any given translation text.
		///
		/// For example, the translated text could be "Missed you for {0} seconds", and it is OK to use this
		/// method to set "{0}" to "3". Or, the translation text could look complex, like 'Mission {number}
		/// required a score greater than or equal to {score} to unlock'. In this example, you'll need to use
		/// LocalisedMessageFormatter to prefill these parameters.
		///
		/// WARNING:
		/// Do not invoke this method in playmode. Instead use LocalisedMessageFormatter to
		/// apply parameters.
		///
		/// LocalisedMessageFormatter is used internally by LocalisationService, and also if
		/// TextParameters is specified in this class, so please use this method sparingly.
		///
		/// This method is useful if text translation has changed dynamically, and furthermore you need
		/// to apply text parameters. In this case:
		/// 1. update text translation on ILocalisationService
		/// 2. apply the parameters using this method.
		///
		/// If localisationService is invoked (in playmode) it will override value set in this method, as OnLanguageChanged
		/// will fire, and this will have its Refresh method invoked.
		/// </summary>
		public void ApplyParameters(IDictionary<string, object> textParameters)
		{
			// The placeholder is switched off before the checks, so it stays off even when this
			// method throws.
			placeHolderText.Enabled = false;
			if (localisationService == null)
			{
				throw new System.Exception("Cannot apply parameters: LocalisationService is null.");
			}
			if (!localisationService.IsLanguageSet)
			{
				throw new System.Exception("Cannot apply parameters: No language available.");
			}
			// These parameters are kept and reused by every later Refresh, including those raised
			// by language changes. Passing null shows the raw translation again.
			this.textParameters = textParameters;
			Refresh();
		}

		/// <summary>
		/// NOTE: This method is handy when setting text in editor mode from another custom editor script.
		///
		/// Warning: Do not use this method in playmode, instead use IocContainer (Zenject) to inject this class.
		/// </summary>
		/// <param name="explicitLocalisationService"></param>
		/// <param name="explicitMessageFormatter"></param>
		public void InternalSetExplicit(ILocalisationService explicitLocalisationService, IMessageFormatter explicitMessageFormatter)
		{
			if (UnityEngine.Application.isPlaying)
			{
				UnityEngine.Debug.LogWarning("Do not invoke this method in playmode.");
			}
			if (placeHolderText.Enabled)
			{
				text = LoremIpsum.Get.Substring(0, Mathf.Max(0, placeHolderText.MaxLength));
				return;
			}

			if (explicitLocalisationService == null || !explicitLocalisationService.IsLanguageSet)
			{
				text = "No Language set.";
				return;
			}

			text = explicitLocalisationService.GetTranslation(Key, explicitMessageFormatter, textParameters);
		}

		[Zenject.Inject]
		public void MonoConstructor(ILocalisationService localisationService, IMessageFormatter messageFormatter)
		{
			this.localisationService = localisationService;
			this.messageFormatter = messageFormatter;
			// Subscribe first, then refresh, so the text is correct now and stays correct after
			// each language change.
			this.localisationService.OnLanguageChanged += Refresh;
			Refresh();
		}

		public void OnDestroy()
		{
			if (localisationService != null)
			{
				// Unsubscribe before the base teardown so the service holds no handler for this
				// component.
				localisationService.OnLanguageChanged -= Refresh;
			}
			base.OnDestroy();
		}
	}
}
