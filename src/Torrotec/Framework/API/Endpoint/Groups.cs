/*
 * Reads groups from the API through GET requests built with apiService's request builder, each
 * carrying the ApiConfig headers plus a "Bearer" Authorization header. Get fetches one page of all
 * groups, GetOne fetches a single group, and GetUserSubscriptions fetches the groups nested under
 * one user. Each method creates a promise, hands it with the request to an apiService coroutine
 * and returns it. The collection methods use RequestResourceCollection and GetOne uses
 * RequestResource.
 */
using System;
using System.Collections.Generic;
using JsonApi;
using RSG;
using UnityEngine;

namespace Torrotec.Framework.API.Endpoint
{
	public class Groups : BaseEndpoint
	{
		private readonly Torrotec.Framework.API.ApiConfig config;
		private readonly JsonApi.IApiService apiService;
		
		public Groups(Torrotec.Framework.API.ApiConfig config, JsonApi.IApiService apiService)
		: base()
		{
			this.config = config;
			this.apiService = apiService;
		}
		
		/// <summary>
		/// pageAmount and pageNumber are passed to WithPaging as given, with no range check here.
		/// </summary>
		public IPromise<IEnumerable<GroupDTO>> Get(string bearer, int pageAmount, int pageNumber)
		{
			Promise<IEnumerable<GroupDTO>> promise = new Promise<IEnumerable<GroupDTO>>();
			
			var request = apiService.GetRequestBuilder()
				.WithHttpMethod(JsonApi.HttpMethod.GET)
				.ToApiUrl(config.BaseUrl)
				.OnResource("groups")
				.WithPaging(pageAmount, pageNumber)
				.WithHeader("X-API-Version", config.Apiversion.ToString())
				.WithHeader("X-API-Key", config.ApiKey)
				.WithHeader("Content-Type", config.ContentType)
				.WithHeader("Accept", config.AcceptType)
				.WithHeader("Authorization", "Bearer " + bearer)
				.Build();
			
			CoroutineFactory.Create(apiService.RequestResourceCollection<GroupDTO>(promise, request));
			return promise;
		}
		
		
		/// <summary>
		/// The group id's ToString() form follows "groups" as the single-resource segment.
		/// </summary>
		public IPromise<GroupDTO> GetOne(string bearer, Guid groupId)
		{
			Promise<GroupDTO> promise = new Promise<GroupDTO>();
			
			var request = apiService.GetRequestBuilder()
				.WithHttpMethod(JsonApi.HttpMethod.GET)
				.ToApiUrl(config.BaseUrl)
				.OnResource("groups")
				.One(groupId.ToString())
				.WithHeader("X-API-Version", config.Apiversion.ToString())
				.WithHeader("X-API-Key", config.ApiKey)
				.WithHeader("Content-Type", config.ContentType)
				.WithHeader("Accept", config.AcceptType)
				.WithHeader("Authorization", "Bearer " + bearer)
				.Build();
			
			CoroutineFactory.Create(apiService.RequestResource<GroupDTO>(promise, request));
			return promise;
		}

		/// <summary>
		/// Chains the resources as "users", then the user id, then "groups", so the request
		/// addresses the groups under that user rather than one group. No paging is added.
		/// </summary>
		public IPromise<IEnumerable<GroupDTO>> GetUserSubscriptions(string bearer, Guid userId)
		{
			Promise<IEnumerable<GroupDTO>> promise = new Promise<IEnumerable<GroupDTO>>();
			
			var request = apiService.GetRequestBuilder()
				.ToApiUrl(config.BaseUrl)
				.WithHttpMethod(JsonApi.HttpMethod.GET)
				.OnResource("users")
				.One(userId.ToString())
				.OnResource("groups")
				.WithHeader("X-API-Version", config.Apiversion.ToString())
				.WithHeader("X-API-Key", config.ApiKey)
				.WithHeader("Content-Type", config.ContentType)
				.WithHeader("Accept", config.AcceptType)
				.WithHeader("Authorization", "Bearer " + bearer)
				.Build();
			
			CoroutineFactory.Create(apiService.RequestResourceCollection<GroupDTO>(promise, request));
			return promise;
		}
	}
}
