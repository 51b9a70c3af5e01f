using Torrotec.Framework.API.Endpoint;

namespace Torrotec.Framework
{
	/// <summary>
	/// Stores the cached organisations.
	/// </summary>
	public interface IOrganisationService
	{
		Organisations Server { get; }

		void Update(Torrotec.Framework.API.OrganisationDTO organisationDTO);
	}
}
