/*
 * Resolves translated text and sprites for the current language from the localisation tables. The
 * current language is a Guid stored under SettingPreferredLanguage in game preferences, falling
 * back to the IsDefault row when there is no preference service or no stored value.
 * SetCurrentLanguage validates the language, stores or clears that preference and raises
 * OnLanguageChanged, which localized components subscribe to so they refresh. Lookups go from a
 * Localisation through its LocalisedAssets to the asset whose key string matches, then check the
 * key type before formatting text or loading a sprite.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using Zenject;
using Torrotec.Framework.MessageFormat;

namespace Torrotec.Framework
{
	/// <summary>
	/// To use this class, inject this class using the IocContainer (Zenject).
	///
	/// In addition to that, this class is MonoBehaviour friendly, in that
	/// it raises the OnLanguageChanged event - i.e. during this event it will
	/// send update text / image translations to each Localized instance.
	/// </summary>
	public class LocalisationService : ILocalisationService
	{
		/// <summary>
		/// Raised after each successful language change and once from the constructor; subscribers
		/// rebuild their text or image.
		/// </summary>
		public event OnLanguageChanged OnLanguageChanged;

		/// <summary>
		/// Holds the Id of a non-default chosen language; when the entry is absent the default
		/// language applies.
		/// </summary>
		public const string LocalisationPreferenceKey = "SettingPreferredLanguage";

		protected LocalisationContext context;
		protected IGamePreferenceService gamePreferenceService;
		/// <summary>
		/// Sprites already loaded, keyed by the derived Resources path; null results are stored
		/// too.
		/// </summary>
		Dictionary<string, Sprite> loadedSprites = new Dictionary<string, Sprite>();

		/// <summary>
		/// gamePreferenceService may be null, in which case the current language is the default and
		/// SetCurrentLanguage throws.
		/// </summary>
		[Inject]
		public LocalisationService(LocalisationContext context, IGamePreferenceService gamePreferenceService = null)
		{
			this.context = context;
			this.gamePreferenceService = gamePreferenceService;

			// Proably called after all scene objects are registered, so call the event manually (i.e. updates all localised components)
			try
			{
				TryInvokeOnLanguageChanged();
			}catch(Exception e)
			{
				// A failing handler is only logged, so construction still succeeds.
				Debug.LogWarning(e);
			}
		}

		public IEnumerable<Localisation> Languages
		{
			get
			{
				// The fragment orders languages by their two-letter identifier.
				return context.Localisation.SelectWhere(" ORDER BY Identifier");
			}
		}

		public IEnumerable<LocalisationKey> Keys
		{
			get
			{
				return context.LocalisationKeys.SelectWhere(" ORDER BY Key");
			}
		}

		/// <summary>
		/// Determines if language is already set by the user
		/// </summary>
		/// <returns></returns>
		public bool IsLanguageSet
		{
			get
			{
				// True when a stored or default language resolves, so it is also true when the
				// user never chose one but a default row exists.
				return GetCurrentLanguage() != null;
			}
		}

		/// <summary>
		/// Determines if key is available in LocalisationKeys table.
		/// </summary>
		/// <param name="key"></param>
		/// <returns></returns>
		public bool KeyExists(string key)
		{
			// Loads every key and scans in memory; == compares ordinally and case-sensitively.
			return Keys.FirstOrDefault(k=> k.Key == key) != null;
		}

		public Localisation GetLanguageByIdentifier(string languageIdentifier)
		{
			// Null when no language has this identifier.
			return context.Localisation.SelectWhere("WHERE Identifier == ?", languageIdentifier).FirstOrDefault();
		}

		public Localisation GetCurrentLanguage()
		{
			if(gamePreferenceService == null)
			{
				return GetDefaultApplicationLanguage();
			}
			if (gamePreferenceService.GetGamePreferences().GuidExists(LocalisationPreferenceKey))
			{
				// A stored Guid wins, and there is no fallback to the default if it matches no
				// row.
				return context.Localisation.Find(gamePreferenceService.GetGamePreferences().GetGuid(LocalisationPreferenceKey));
			}
			return GetDefaultApplicationLanguage();
		}

		public void SetCurrentLanguage(Localisation newSelectedLanguage)
		{
			if (newSelectedLanguage == null)
			{
				throw new Exception("new language cannot be null.");
			}
			// The language must exist and be tracked by the context; a detached object with a
			// valid Id is rejected.
			if (context.Localisation.Find(newSelectedLanguage.Id) == null || context.Localisation.GetEntityState(newSelectedLanguage) == EntityState.Detached)
			{
				throw new Exception("new language is not available in the context.");
			}
			if(gamePreferenceService == null)
			{
				throw new Exception("cannot change current language: gamePreferenceService is null.");
			}
			// The branch below compares against the default's Id, so a default row must exist.
			if(GetDefaultApplicationLanguage() == null)
			{
				throw new Exception("cannot change current language: default application language not set.");
			}
			// Choosing the language already in effect does nothing and raises no event.
			if(GetCurrentLanguage() != null && GetCurrentLanguage().Id == newSelectedLanguage.Id)
			{
				return;
			}
			// When default -> don't save (just remove setting if any)
			if(newSelectedLanguage.Id == GetDefaultApplicationLanguage().Id)
			{
				gamePreferenceService.GetGamePreferences().RemoveGuid(LocalisationPreferenceKey);
				gamePreferenceService.UpdateGamePreferences();
				// Raised only after the preference entry has been removed and saved.
				TryInvokeOnLanguageChanged();
			}else
			{
				// When NOT default language, set the language, and update preferences
				gamePreferenceService.GetGamePreferences().SetGuid(LocalisationPreferenceKey, newSelectedLanguage.Id);
				gamePreferenceService.UpdateGamePreferences();
				// Raised only after the new Id has been stored and saved.
				TryInvokeOnLanguageChanged();
			}
		}

		public string GetTranslation(string key, IMessageFormatter messageFormatter, IDictionary<string, object> textParameters = null)
		{
			Localisation currentLanguage = GetCurrentLanguage();
			if(currentLanguage == null)
			{
				// Failures come back as message strings rather than exceptions, so callers always
				// get text to display.
				return "Language NOT found";
			}

			return GetTranslation(currentLanguage, key, messageFormatter, textParameters);
		}

		public string GetTranslation(string languageIdentifier, string key, IMessageFormatter messageFormatter, IDictionary<string, object> textParameters = null)
		{
			Localisation currentLanguage = GetLanguageByIdentifier(languageIdentifier);
			if (currentLanguage == null)
			{
				return "Language NOT found";
			}
			return GetTranslation(currentLanguage, key, messageFormatter, textParameters);
		}

		public Sprite GetSprite(string key)
		{
			Localisation currentLanguage = GetCurrentLanguage();
			if (currentLanguage == null)
			{
				// Sprite lookups report every failure as null instead.
				return null;
			}
			return GetSprite(currentLanguage, key);
		}

		public Sprite GetSprite(string languageIdentifier, string key)
		{
			Localisation currentLanguage = GetLanguageByIdentifier(languageIdentifier);
			if (currentLanguage == null)
			{
				return null;
			}
			return GetSprite(currentLanguage, key);
		}

		protected Localisation GetDefaultApplicationLanguage()
		{
			// If several rows have IsDefault set, the first one returned is used.
			return context.Localisation.SelectWhere("WHERE IsDefault = ?", true).FirstOrDefault();
		}

		protected void TryInvokeOnLanguageChanged()
		{
			// No handler may be subscribed yet, for example during construction.
			if (OnLanguageChanged != null)
			{
				OnLanguageChanged();
			}
		}

		private string GetTranslation(Localisation localisation, string key, IMessageFormatter messageFormatter, IDictionary<string, object> textParameters = null)
		{
			// Scans loaded assets in memory, so LocalisedAssets and each LocalisationKey must be
			// populated; the first match wins if a key repeats.
			LocalisedAsset localisedAsset = localisation.LocalisedAssets.Where(t => t.LocalisationKey.Key == key).FirstOrDefault();
			if(localisedAsset == null)
			{
				return "Translation NOT found";
			}
			// An Image key yields this message instead of its JSON value.
			if(localisedAsset.LocalisationKey.LocalisedKeyType != (int)LocalisedKeyType.Text)
			{
				return "Key is not of type LocalisedKeyType.Text";
			}

			// Without parameters the stored value is returned as is and messageFormatter is never
			// used, so it may be null here.
			if(textParameters == null)
			{
				return localisedAsset.Value;
			}else
			{
				return messageFormatter.FormatMessage(localisedAsset.Value, textParameters);
			}
		}

		private Sprite GetSprite(Localisation localisation, string key)
		{
			LocalisedAsset localisedAsset = localisation.LocalisedAssets.Where(t => t.LocalisationKey.Key == key).FirstOrDefault();
			if (localisedAsset == null)
			{
				return null;
			}
			if (localisedAsset.LocalisationKey.GetLocalisedKeyType() != LocalisedKeyType.Image)
			{
				return null;
			}
			// "New Translation" counts as unset, so such an entry yields null rather than being
			// parsed as JSON.
			if(string.IsNullOrEmpty(localisedAsset.Value) || localisedAsset.Value == "New Translation")
			{
				return null;
			}

			// Only Path of the deserialized map is used below.
			var resourcePath = JsonSerializeExtensions.JsonDeserialize<GuidToResourceMap>(localisedAsset.Value);

			try
			{
				// Remove the folder structure to the Torrotec/Resources path, and strip the file extension
				string dynamicLoadFilePath = resourcePath.Path.Split(new string[] { "Resources/" }, StringSplitOptions.None)[1].Split(new string[] { "." }, StringSplitOptions.None)[0];
				Sprite ret;
				// For Path "Assets/Art/Resources/Flags/de.png" the load path is "Flags/de", which
				// also keys the cache.
				if (loadedSprites.TryGetValue(dynamicLoadFilePath, out ret))
				{
					return ret;
				}
				ret = Resources.Load<Sprite>(dynamicLoadFilePath);
				loadedSprites.Add(dynamicLoadFilePath, ret);
				return ret;
			}
			catch
			{
				// Any failure in the block, such as a Path without "Resources/", surfaces as this
				// one exception.
				throw new Exception("Invalid path name of resource.");
			}
		}
	}
}
