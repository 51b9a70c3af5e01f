/*
 * Reads and writes groups in the local UserContext and calls SaveChanges after every change, so
 * each public method commits on its own. AddOrUpdate chooses Add or Update depending on whether
 * the id is already stored. The DTO overload of Update performs the same upsert from API data: it
 * parses the string ids with the Guid constructor and keeps only the organisation's id, not the
 * organisation object.
 */
using Torrotec.Framework.API.Endpoint;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Torrotec.Framework
{
	public class GroupService : IGroupService
	{
		public GroupService(UserContext userContext, Groups groupEndpoint)
		{
			this.userContext = userContext;
			server = groupEndpoint;
		}

		private UserContext userContext;

		private Groups server;

		public Groups Server
		{
			get
			{
				return server;
			}
		}

		public Group Find(Guid groupId)
		{
			return userContext.Groups.Find(groupId);
		}

		public void Add(Group group)
		{
			userContext.Groups.Add(group);
			userContext.SaveChanges();
		}

		public void Update(Group group)
		{
			userContext.Groups.Update(group);
			userContext.SaveChanges();
		}

		public void AddOrUpdate(Group group)
		{
			if (userContext.Groups.Find(group.Id) == null)
			{
				Add(group);
			}
			else
			{
				Update(group);
			}
		}

		public void Remove(Guid groupId)
		{
			Group group = Find(groupId);

			if (group == null)
			{
				// Removing an unknown id throws instead of doing nothing.
				throw new Exception("Group not found.");
			}

			userContext.Groups.Remove(group);
			userContext.SaveChanges();
		}

		public void Update(Torrotec.Framework.API.GroupDTO groupDTO)
		{
			Group group = Find(new Guid(groupDTO.Id));

			if (group == null)
			{
				group = new Group()
				{
					Id = new Guid(groupDTO.Id),
					DisplayName = groupDTO.DisplayName,
					OrganisationId = new Guid(groupDTO.Organisation.Id)
				};

				// Both branches only stage the change; the single SaveChanges after the branch
				// commits whichever one ran.
				userContext.Groups.Add(group);
			}
			else
			{
				group.DisplayName = groupDTO.DisplayName;
				group.OrganisationId = new Guid(groupDTO.Organisation.Id);

				userContext.Groups.Update(group);
			}

			userContext.SaveChanges();
		}
	}
}
