using System;

namespace JsonApi
{
	public static partial class SerializationHelpers
	{
		/// <summary>
		/// Reads a GUID in any of the standard formats without throwing; false for other text.
		/// </summary>
		public static bool TryParseGuid(string value, out Guid guid)
		{
			return Guid.TryParse(value, out guid);
		}
	}
}
