/*
 * Authenticates a player in three ways and writes what it learns into the local user, group and
 * organisation stores. ServerAuthentication asks the token endpoint for the user, then passes the
 * returned DTO and token to the user service, and delivers the result as a promise.
 * JsonWebTokenAuthentication decodes a widget payload, then upserts its organisation, its group
 * and its user in that order, and finally subscribes the user to the group. LocalAuthentication
 * makes no network call and checks an email and password against the stored bcrypt hash.
 */
using System;
using UnityEngine;
using JsonApi;
using RSG;
using UnityEngine.Assertions;
using Zenject;
using Torrotec.Framework.JWT;
using Torrotec.Framework;
using Torrotec.Framework.API.Endpoint;

namespace Torrotec.Framework
{
	public class AuthenticationService : IAuthenticationService
	{
		private Token server;
		
		private IUserService userService;

		private IGroupService groupService;

		private IOrganisationService organisationService;

		private IUserGroupSubscriptionService userGroupSubscriptionService;

		public Token Server
		{
			get
			{
				return server;
			}
		}

		[Inject]
		public AuthenticationService(IUserService userService, IGroupService groupService, IOrganisationService organisationService, IUserGroupSubscriptionService userGroupSubscriptionService, Token tokenEndpoint)
		{
			this.userService = userService;
			this.groupService = groupService;
			this.organisationService = organisationService;
			this.userGroupSubscriptionService = userGroupSubscriptionService;

			server = tokenEndpoint;
		}

		public IPromise<User> ServerAuthentication(string emailAddress, string password)
		{
			// A separate promise is returned so the caller receives either the user from
			// userService.Update or a rejection from either the request or the update.
			var promise = new Promise<User>();

			Server.GetOne(emailAddress, password).Then((document) =>
			{
				// The session token comes from the document's meta member named token, not from
				// the main resource.
				return userService.Update(emailAddress, password, document.GetMainResource<Torrotec.Framework.API.UserDTO>(), document.Meta.GetMember("token").ToString());
			}).Catch((e) =>
			{
				promise.Reject(e);
			}).Done((user) =>
			{
				promise.Resolve(user);
			});

			return promise;
		}

		public bool JsonWebTokenAuthentication(string jsonWebToken, out User authenticatedUser)
		{
			string json = JsonWebToken.Decode(jsonWebToken, string.Empty, false);

			var widgetInput = json.JsonDeserialize<Torrotec.Framework.API.WidgetInputDTO>();


			//Update the group for the incoming player.
			Torrotec.Framework.API.OrganisationDTO organisationDTO = new Torrotec.Framework.API.OrganisationDTO()
			{
				Id = widgetInput.Data.Organisation.id,
				DisplayName = widgetInput.Data.Organisation.displayName
			};

			// The organisation is written before the group and the group before the user, so each
			// foreign key refers to a row that was stored first.
			organisationService.Update(organisationDTO);

			Torrotec.Framework.API.GroupDTO groupDTO = new Torrotec.Framework.API.GroupDTO()
			{
				Id = widgetInput.Data.Group.id,
				DisplayName = widgetInput.Data.Group.displayName,
				Organisation = organisationDTO
			};

			groupService.Update(groupDTO);


			//Update the user profile of the incoming player.
			userService.Update(null, null, new Torrotec.Framework.API.UserDTO()
			{
				Type = null,
				DisplayName = widgetInput.Data.User.displayName,
				Id = widgetInput.Data.User.id,
			}, widgetInput.Data.Token);

            // The user is reloaded by id so the group assignment below changes the stored row. A
            // malformed id string makes the Guid constructor throw.
            var user = userService.GetById(new Guid(widgetInput.Data.User.id));

            //Update users current group.
            user.CurrentGroupId = new Guid(widgetInput.Data.Group.id);
			user.CurrentGroup = groupService.Find(user.CurrentGroupId);

			userService.Update(user);

			userGroupSubscriptionService.SubscribeToGroup(new Guid(widgetInput.Data.User.id), new Guid(widgetInput.Data.Group.id));

			authenticatedUser = user;

            // Every path that returns gives true, so failures appear only as exceptions.
            return true;
		}

		public User LocalAuthentication(string emailAddress, string password)
		{
			User user = userService.GetByEmailAddress(emailAddress);

            if (user == null)
            {
                return null;
            }

			// Returns null both for an unknown address and for a wrong password, so callers cannot
			// tell the two apart.
			if (!BCryptExtensions.BCryptVerify(password, user.PasswordHash))
			{
				return null;
			}
            
			return user;
		}
	}
}
