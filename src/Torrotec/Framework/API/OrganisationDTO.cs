/*
 * Organisation resource from the API carrying only a display name, read and written by
 * FullSerializer through its [fsProperty] field.
 */
using FullSerializer;
using JsonApi;

namespace Torrotec.Framework.API
{
	public class OrganisationDTO : JsonApi.JsonApiObject
	{
		[fsProperty]
		private string displayName;

		public OrganisationDTO ()
		{}

		public string DisplayName {
			get {
				return displayName;
			}
			set {
				displayName = value;
			}
		}
	}
}
