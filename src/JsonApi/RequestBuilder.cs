/*
 * Builds an HTTP request description for a JSON:API endpoint through chained calls on one Request.
 * The calls cover domain, resource path, headers, sorting, paging, timeout, method and payload.
 * Build returns that same Request, not a copy.
 */
using JsonApi.Query;

namespace JsonApi
{
    public class RequestBuilder
    {
        private Request request;

        public RequestBuilder()
        {
            this.request = new Request();
        }

        public RequestBuilder WithSorting(params SortField[] fields)
        {
            foreach (var field in fields)
            {
                // Fields are passed to AddField in argument order, after any added by earlier
                // calls.
                this.request.Sorting.AddField(field);
            }
            return this;
        }

        public RequestBuilder WithHeader(string header, string body)
        {
            this.request.Headers.Add(header, body);
            return this;
        }

        /// <summary>
        ///     Add paging.
        /// </summary>
        /// <param name="pageSize">How many resources to display per page.</param>
        /// <param name="pageNumber">The page offset.</param>
        public RequestBuilder WithPaging(int pageSize, int pageNumber)
        {
            this.request.Paging.PageSize = pageSize;
            this.request.Paging.PageNumber = pageNumber;
            return this;
        }

        public RequestBuilder ToApiUrl(string url)
        {
            this.request.Domain = url;
            return this;
        }

        public RequestBuilder OnResource(string resourceName)
        {
            // Path segments are appended with a trailing slash, so call order defines the path:
            // OnResource("articles") then One("5") adds "articles/5/" to whatever ResourcePath
            // already holds.
            this.request.ResourcePath += resourceName + "/";
            return this;
        }

        public RequestBuilder One(string id)
        {
            this.request.ResourcePath += id + "/";
            return this;
        }

        public RequestBuilder TimeOut(float timeInSeconds)
        {
            this.request.TimeOut = timeInSeconds;
            return this;
        }

        public RequestBuilder WithHttpMethod(HttpMethod httpMethod)
        {
            this.request.HttpMethod = httpMethod;
            return this;
        }

        public RequestBuilder WithPayload(Document document)
        {
            // The document is serialized to JSON text right away, so changes made to it after this
            // call do not reach the request.
            this.request.Payload = document.JsonSerialize();

            return this;
        }

        public Request Build()
        {
            return this.request;
        }
    }
}
