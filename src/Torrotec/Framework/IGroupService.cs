using Torrotec.Framework.API.Endpoint;
using System;

namespace Torrotec.Framework
{
	/// <summary>
	/// Looks up and stores the cached groups.
	/// </summary>
	public interface IGroupService
	{
		Groups Server { get; }

		Group Find(Guid groupId);

		void Update(Torrotec.Framework.API.GroupDTO groupDTO);
	}
}
