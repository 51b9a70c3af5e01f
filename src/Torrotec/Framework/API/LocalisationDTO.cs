/*
 * Plain transfer objects for localisation data: keyValues maps each key to a list of entries, each
 * pairing a language identifier with its text.
 */
using System.Collections.Generic;

namespace Torrotec.Framework.API
{
	public class LocalisationDTO
	{
		public Dictionary<string, List<LocalisationKeyValueDTO>> keyValues = new Dictionary<string, List<LocalisationKeyValueDTO>>();

	}

	public class LocalisationKeyValueDTO
	{
		public string languageIdentifier;
		public string value;

		public LocalisationKeyValueDTO(string languageIdentifier, string value)
		{
			this.languageIdentifier = languageIdentifier;
			this.value = value;
		}
	}
}
