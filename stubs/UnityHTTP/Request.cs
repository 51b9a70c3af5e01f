// Stand-in for the UnityHTTP library (UnityHTTP.Request): one HTTP request sent on a background task through HttpClient.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityHTTP
{
    public class Request
    {
        private static readonly HttpClient client = new HttpClient();

        private readonly List<KeyValuePair<string, string>> headers = new List<KeyValuePair<string, string>>();
        private volatile bool done;

        public string method;
        public Uri uri;
        public Exception exception;
        public Response response;

        public Request(string method, string uri)
        {
            this.method = method;
            this.uri = new Uri(uri);
        }

        /// <summary>
        /// The body, sent as UTF-8. Null sends no body.
        /// </summary>
        public string Text { get; set; }

        /// <summary>
        /// Set once the answer or the failure is in; the caller polls it each frame.
        /// </summary>
        public bool isDone
        {
            get { return done; }
        }

        public void AddHeader(string name, string value)
        {
            headers.Add(new KeyValuePair<string, string>(name, value));
        }

        public void Send()
        {
            done = false;
            exception = null;
            response = null;
            Task.Run(SendAsync);
        }

        private async Task SendAsync()
        {
            try
            {
                using (var message = new HttpRequestMessage(new HttpMethod(method), uri))
                {
                    if (Text != null)
                    {
                        message.Content = new ByteArrayContent(Encoding.UTF8.GetBytes(Text));
                    }
                    foreach (var header in headers)
                    {
                        // Content-Type and the like belong to the body; without a body they are dropped.
                        if (!message.Headers.TryAddWithoutValidation(header.Key, header.Value) && message.Content != null)
                        {
                            message.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
                        }
                    }
                    using (var answer = await client.SendAsync(message))
                    {
                        response = new Response((int)answer.StatusCode, await answer.Content.ReadAsStringAsync());
                    }
                }
            }
            catch (Exception e)
            {
                exception = e;
            }
            done = true;
        }
    }
}
