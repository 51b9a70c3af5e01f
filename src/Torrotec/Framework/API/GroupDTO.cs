/*
 * Group resource returned by the Groups endpoint. It carries a display name and its organisation
 * as an embedded OrganisationDTO, both serialized by FullSerializer through their [fsProperty]
 * fields.
 */
using FullSerializer;
using JsonApi;

namespace Torrotec.Framework.API
{
	public class GroupDTO : JsonApi.JsonApiObject
	{
		[fsProperty]
		private string displayName;
		
		[fsProperty]
		private OrganisationDTO organisation;

		public GroupDTO ()
		{}

		public string DisplayName {
			get {
				return displayName;
			}
			set {
				displayName = value;
			}
		}

		public OrganisationDTO Organisation {
			get {
				return organisation;
			}
			set {
				organisation = value;
			}
		}
	}
}
