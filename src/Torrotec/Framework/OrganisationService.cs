/*
 * Reads and writes organisations in the local UserContext and calls SaveChanges after every
 * change, so each public method commits on its own. AddOrUpdate chooses Add or Update depending on
 * whether the id is already stored. The DTO overload of Update is the upsert used by the web-token
 * login. It parses the string id with the Guid constructor, which throws on malformed input. When
 * the row is missing it creates one with an empty group list; otherwise it refreshes only the
 * display name.
 */
using Torrotec.Framework.API.Endpoint;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Torrotec.Framework
{
	public class OrganisationService : IOrganisationService
	{
		public OrganisationService(UserContext userContext, Organisations server)
		{
			this.userContext = userContext;
			this.server = server;
		}

		private UserContext userContext;

		private Organisations server;

		public Organisations Server
		{
			get
			{
				return server;
			}
		}

		public Organisation Find(Guid organisationId)
		{
			return userContext.Organisations.Find(organisationId);
		}

		public void Add(Organisation organisation)
		{
			userContext.Organisations.Add(organisation);
			userContext.SaveChanges();
		}

		public void Update(Organisation organisation)
		{
			userContext.Organisations.Update(organisation);
			userContext.SaveChanges();
		}

		public void AddOrUpdate(Organisation organisation)
		{
			if (userContext.Organisations.Find(organisation.Id) == null)
			{
				Add(organisation);
			}
			else
			{
				Update(organisation);
			}
		}

		public void Remove(Guid organisationId)
		{
			Organisation organisation = Find(organisationId);

			if (organisation == null)
			{
				// Removing an unknown id throws instead of doing nothing.
				throw new Exception("Group not found.");
			}

			userContext.Organisations.Remove(organisation);
			userContext.SaveChanges();
		}

		public void Update(Torrotec.Framework.API.OrganisationDTO organisationDTO)
		{
			Organisation organisation = Find(new Guid(organisationDTO.Id));

			if (organisation == null)
			{
				organisation = new Organisation()
				{
					Id = new Guid(organisationDTO.Id),
					DisplayName = organisationDTO.DisplayName,
					Groups = new List<Group>()
				};

				userContext.Organisations.Add(organisation);
			}
			else
			{
				organisation.DisplayName = organisationDTO.DisplayName;

				userContext.Organisations.Update(organisation);
			}

			// A single save commits whichever branch ran.
			userContext.SaveChanges();
		}
	}
}
