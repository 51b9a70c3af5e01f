/*
 * Reads games from the API with GET requests that carry the ApiConfig headers and a "Bearer"
 * token. Get asks for one page of the collection and GetOne for a single game by id. Each method
 * builds its request with apiService's builder, starts apiService's request coroutine with a fresh
 * promise, and returns that promise without settling it itself.
 */
using System;
using System.Collections.Generic;
using JsonApi;
using RSG;
using UnityEngine;

namespace Torrotec.Framework.API.Endpoint
{
	public class Games : BaseEndpoint
	{
		private readonly Torrotec.Framework.API.ApiConfig config;
		private readonly JsonApi.IApiService apiService;
		
		public Games(Torrotec.Framework.API.ApiConfig config, JsonApi.IApiService apiService)
		: base()
		{
			this.config = config;
			this.apiService = apiService;
		}
		
		/// <summary>
		/// pageAmount and pageNumber go to WithPaging unchanged, with no check here. The literal
		/// "games" has the same value as GameResource.Path, so the two must stay in step.
		/// </summary>
		public IPromise<IEnumerable<GameDTO>> Get(string bearer, int pageAmount, int pageNumber)
		{
			Promise<IEnumerable<GameDTO>> promise = new Promise<IEnumerable<GameDTO>>();
			
			var request = apiService.GetRequestBuilder()
				.WithHttpMethod(JsonApi.HttpMethod.GET)
				.ToApiUrl(config.BaseUrl)
				.OnResource("games")
				.WithPaging(pageAmount, pageNumber)
				.WithHeader("X-API-Version", config.Apiversion.ToString())
				.WithHeader("X-API-Key", config.ApiKey)
				.WithHeader("Content-Type", config.ContentType)
				.WithHeader("Accept", config.AcceptType)
				.WithHeader("Authorization", "Bearer " + bearer)
				.Build();
			
			CoroutineFactory.Create(apiService.RequestResourceCollection<GameDTO>(promise, request));
			return promise;
		}
		
		
		/// <summary>
		/// Uses RequestResource, so the promise yields a single GameDTO; the Guid's ToString() form
		/// becomes the id segment after "games".
		/// </summary>
		public IPromise<GameDTO> GetOne(string bearer, Guid gameId)
		{
			Promise<GameDTO> promise = new Promise<GameDTO>();
			
			var request = apiService.GetRequestBuilder()
				.WithHttpMethod(JsonApi.HttpMethod.GET)
				.ToApiUrl(config.BaseUrl)
				.OnResource("games")
				.One(gameId.ToString())
				.WithHeader("X-API-Version", config.Apiversion.ToString())
				.WithHeader("X-API-Key", config.ApiKey)
				.WithHeader("Content-Type", config.ContentType)
				.WithHeader("Accept", config.AcceptType)
				.WithHeader("Authorization", "Bearer " + bearer)
				.Build();
			
			CoroutineFactory.Create(apiService.RequestResource<GameDTO>(promise, request));
			return promise;
		}
	}
}
