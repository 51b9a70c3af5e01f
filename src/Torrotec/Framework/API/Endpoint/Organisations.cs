/*
 * Reads organisations from the API with GET requests that carry the ApiConfig headers and a
 * "Bearer" token. Get pages through all organisations, GetOne fetches one by id, and
 * GetUserSubscriptions and GetGameSubscriptions fetch the organisations nested under a given user
 * or game. Every method follows the same order: create a promise, build the request with
 * apiService's builder, start the matching apiService coroutine with both, and return the promise,
 * which this class never settles itself.
 */
using System;
using System.Collections.Generic;
using JsonApi;
using RSG;
using UnityEngine;

namespace Torrotec.Framework.API.Endpoint
{
	public class Organisations : BaseEndpoint
	{
		private readonly Torrotec.Framework.API.ApiConfig config;
		private readonly JsonApi.IApiService apiService;
		
		public Organisations(Torrotec.Framework.API.ApiConfig config, JsonApi.IApiService apiService)
		: base()
		{
			this.config = config;
			this.apiService = apiService;
		}
		
		/// <summary>
		/// pageAmount and pageNumber reach WithPaging unchanged; nothing here checks them.
		/// </summary>
		public IPromise<IEnumerable<OrganisationDTO>> Get(string bearer, int pageAmount, int pageNumber)
		{
			Promise<IEnumerable<OrganisationDTO>> promise = new Promise<IEnumerable<OrganisationDTO>>();
			
			var request = apiService.GetRequestBuilder()
				.WithHttpMethod(JsonApi.HttpMethod.GET)
				.ToApiUrl(config.BaseUrl)
				.OnResource("organisations")
				.WithPaging(pageAmount, pageNumber)
				.WithHeader("X-API-Version", config.Apiversion.ToString())
				.WithHeader("X-API-Key", config.ApiKey)
				.WithHeader("Content-Type", config.ContentType)
				.WithHeader("Accept", config.AcceptType)
				.WithHeader("Authorization", "Bearer " + bearer)
				.Build();
			
			// The collection coroutine is typed on OrganisationDTO, which names the type each
			// returned entry is read as.
			CoroutineFactory.Create(apiService.RequestResourceCollection<OrganisationDTO>(promise, request));
			return promise;
		}
		
		
		/// <summary>
		/// Uses RequestResource rather than RequestResourceCollection, so the promise yields a
		/// single OrganisationDTO.
		/// </summary>
		public IPromise<OrganisationDTO> GetOne(string bearer, Guid organisationId)
		{
			Promise<OrganisationDTO> promise = new Promise<OrganisationDTO>();
			
			var request = apiService.GetRequestBuilder()
				.WithHttpMethod(JsonApi.HttpMethod.GET)
				.ToApiUrl(config.BaseUrl)
				.OnResource("organisations")
				.One(organisationId.ToString())
				.WithHeader("X-API-Version", config.Apiversion.ToString())
				.WithHeader("X-API-Key", config.ApiKey)
				.WithHeader("Content-Type", config.ContentType)
				.WithHeader("Accept", config.AcceptType)
				.WithHeader("Authorization", "Bearer " + bearer)
				.Build();
			
			CoroutineFactory.Create(apiService.RequestResource<OrganisationDTO>(promise, request));
			return promise;
		}

		/// <summary>
		/// Builds the resource chain "users", then the user id, then "organisations", addressing
		/// the organisations under that user. No paging is added.
		/// </summary>
		public IPromise<IEnumerable<OrganisationDTO>> GetUserSubscriptions(string bearer, Guid userId)
		{
			Promise<IEnumerable<OrganisationDTO>> promise = new Promise<IEnumerable<OrganisationDTO>>();
			
			var request = apiService.GetRequestBuilder()
				.WithHttpMethod(JsonApi.HttpMethod.GET)
				.ToApiUrl(config.BaseUrl)
				.OnResource("users")
				.One(userId.ToString())
				.OnResource("organisations")
				.WithHeader("X-API-Version", config.Apiversion.ToString())
					.WithHeader("X-API-Key", config.ApiKey)
					.WithHeader("Content-Type", config.ContentType)
					.WithHeader("Accept", config.AcceptType)
				.WithHeader("Authorization", "Bearer " + bearer)
				.Build();
			
			CoroutineFactory.Create(apiService.RequestResourceCollection<OrganisationDTO>(promise, request));
			return promise;
		}

		/// <summary>
		/// Same pattern as GetUserSubscriptions, but rooted at "games" and the game id, so it
		/// addresses the organisations attached to that game.
		/// </summary>
		public IPromise<IEnumerable<OrganisationDTO>> GetGameSubscriptions(string bearer, Guid gameId)
		{
			Promise<IEnumerable<OrganisationDTO>> promise = new Promise<IEnumerable<OrganisationDTO>>();
			
			var request = apiService.GetRequestBuilder()
				.WithHttpMethod(JsonApi.HttpMethod.GET)
				.ToApiUrl(config.BaseUrl)
				.OnResource("games")
				.One(gameId.ToString())
				.OnResource("organisations")
					.WithHeader("X-API-Version", config.Apiversion.ToString())
					.WithHeader("X-API-Key", config.ApiKey)
					.WithHeader("Content-Type", config.ContentType)
					.WithHeader("Accept", config.AcceptType)
					.WithHeader("Authorization", "Bearer " + bearer)
				.Build();
			
			CoroutineFactory.Create(apiService.RequestResourceCollection<OrganisationDTO>(promise, request));
			return promise;
		}
	}
}
