/*
 * Builds an unauthenticated GET request for the "time" resource from the shared ApiConfig values
 * and starts it through IApiService. Get returns a JSON API Document promise without waiting. The
 * promise is settled by whatever the enumerator from apiService.RequestDocument does once
 * CoroutineFactory runs it.
 */
namespace Torrotec.Framework.API.Endpoint
{
    using JsonApi;

    using RSG;

    public class Time : BaseEndpoint
    {
        public Time (ApiConfig config, IApiService apiService)
        {
            this.config = config;
            this.apiService = apiService;
        }

        private readonly ApiConfig config;
        private readonly IApiService apiService;

        /// <summary>
        /// The timeout passed to RequestBuilder.TimeOut for this request. It is shorter than the 5
        /// used by the token endpoint.
        /// </summary>
        private const float timeOut = 1.5f;

        public IPromise<Document> Get ()
        {
            var promise = new Promise<Document> ();
            var request = new RequestBuilder ()
                .WithHttpMethod (HttpMethod.GET)
                .ToApiUrl (config.BaseUrl)
                .OnResource ("time")
                .WithHeader ("X-API-Version", config.Apiversion.ToString ())
                .WithHeader ("X-API-Key", config.ApiKey)
                .WithHeader ("Content-Type", config.ContentType)
                .WithHeader ("Accept", config.AcceptType)
                .TimeOut (timeOut)
                .Build ();

            CoroutineFactory.Create (apiService.RequestDocument (promise, request));

            return promise;
        }
    }
}
