/*
 * Requests an authentication token by POSTing an email address and password to the "token"
 * resource. GetOne wraps both credentials as meta entries in a JSON API document and sends it as
 * the payload with the ApiConfig headers. It returns a Document promise that is settled by the
 * enumerator that apiService.RequestDocument hands to CoroutineFactory.
 */
namespace Torrotec.Framework.API.Endpoint
{
    using JsonApi;

    using RSG;

    public class Token : BaseEndpoint
    {
        public Token (ApiConfig config, IApiService apiService)
        {
            this.config = config;
            this.apiService = apiService;
        }
        
        private readonly ApiConfig config;
        private readonly IApiService apiService;

        /// <summary>
        /// Passed to TimeOut for the credential request. It is longer than the 1.5 used by the time
        /// endpoint.
        /// </summary>
        const float AuthenticationTimeOut = 5f;

        public IPromise<Document> GetOne (string emailAddress, string password)
        {
            var promise = new Promise<Document> ();
            // The credentials go in the document's meta rather than as a resource object.
            var doc = new DocumentBuilder ()
                .AddMeta ("emailAddress", emailAddress)
                .AddMeta ("password", password)
                .Build ();
            var request = new RequestBuilder ()
                .WithHttpMethod (HttpMethod.POST)
                .ToApiUrl (config.BaseUrl)
                .OnResource ("token")
                .WithHeader ("X-API-Version", config.Apiversion.ToString ())
                .WithHeader ("X-API-Key", config.ApiKey)
                .WithHeader ("Content-Type", config.ContentType)
                .WithHeader ("Accept", config.AcceptType)
                .WithPayload (doc)
                .TimeOut (AuthenticationTimeOut)
                .Build ();

            CoroutineFactory.Create (apiService.RequestDocument (promise, request));

            return promise;
        }
    }
}
