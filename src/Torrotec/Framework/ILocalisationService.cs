using UnityEngine;
using System.Collections.Generic;
using Torrotec.Framework.MessageFormat;

namespace Torrotec.Framework
{
	/// <summary>
	/// Gives the translations and sprites of the current language.
	/// </summary>
	public interface ILocalisationService
	{
		event OnLanguageChanged OnLanguageChanged;

		bool IsLanguageSet { get; }

		string GetTranslation(string key, IMessageFormatter messageFormatter, IDictionary<string, object> textParameters = null);

		Sprite GetSprite(string key);
	}
}
