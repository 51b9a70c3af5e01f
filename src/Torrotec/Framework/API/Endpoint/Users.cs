/*
 * Fetches users from the "users" resource with a bearer token. Get requests one page of the
 * collection. GetOne requests a single user by id. Unlike the time and token endpoints, both start
 * from apiService.GetRequestBuilder instead of a new RequestBuilder. Each returns a typed promise
 * that is settled by the matching IApiService request method inside a coroutine.
 */
namespace Torrotec.Framework.API.Endpoint
{
    using JsonApi;

    using RSG;

    using System;
    using System.Collections.Generic;

    public class Users : BaseEndpoint
    {
        public Users (ApiConfig config, IApiService apiService)
        {
            this.config = config;
            this.apiService = apiService;
        }

        private readonly ApiConfig config;
        private readonly IApiService apiService;
        
        /// <summary>
        /// pageAmount and pageNumber go to WithPaging unchanged. The response is read as a
        /// collection of UserDTO through RequestResourceCollection.
        /// </summary>
        public IPromise<IEnumerable<UserDTO>> Get (string bearer, int pageAmount, int pageNumber)
        {
            var promise = new Promise<IEnumerable<UserDTO>>();
            var request = apiService.GetRequestBuilder ()
                .ToApiUrl (config.BaseUrl)
                .WithHttpMethod (HttpMethod.GET)
                .OnResource ("users")
                .WithPaging(pageAmount, pageNumber)
                .WithHeader ("X-API-Version", config.Apiversion.ToString ())
                .WithHeader ("X-API-Key", config.ApiKey)
                .WithHeader ("Content-Type", config.ContentType)
                .WithHeader ("Accept", config.AcceptType)
                .WithHeader ("Authorization", "Bearer " + bearer)
                .Build ();

            CoroutineFactory.Create (apiService.RequestResourceCollection<UserDTO> (promise, request));

            return promise;
        }
        
        /// <summary>
        /// Guid.ToString uses the hyphenated 32-digit form, and that text becomes the resource id
        /// passed to One. RequestResource reads back a single UserDTO.
        /// </summary>
        public IPromise<UserDTO> GetOne (string bearer, Guid userId)
        {
            var promise = new Promise<UserDTO>();
            var request = apiService.GetRequestBuilder ()
                .ToApiUrl (config.BaseUrl)
                .WithHttpMethod (HttpMethod.GET)
                .OnResource ("users")
                .One(userId.ToString())
                .WithHeader ("X-API-Version", config.Apiversion.ToString ())
                .WithHeader ("X-API-Key", config.ApiKey)
                .WithHeader ("Content-Type", config.ContentType)
                .WithHeader ("Accept", config.AcceptType)
                .WithHeader ("Authorization", "Bearer " + bearer)
                .Build ();

            CoroutineFactory.Create (apiService.RequestResource<UserDTO> (promise, request));

            return promise;
        }
    }
}
