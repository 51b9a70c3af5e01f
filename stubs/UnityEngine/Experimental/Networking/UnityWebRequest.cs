// Stand-in for the Unity engine: UnityEngine.Experimental.Networking.UnityWebRequest, an HTTP
// request sent through HttpClient; isDone turns true when the reply is in.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Experimental.Networking
{
    public class UnityWebRequest : IDisposable
    {
        private static readonly HttpClient client = new HttpClient();
        private readonly Dictionary<string, string> headers = new Dictionary<string, string>();
        private readonly CancellationTokenSource cancel = new CancellationTokenSource();
        private Task task;

        public string method { get; set; } = "GET";

        public string url { get; set; }

        public UploadHandler uploadHandler { get; set; }

        public DownloadHandler downloadHandler { get; set; }

        public long responseCode { get; private set; }

        public string error { get; private set; }

        public bool isError
        {
            get { return error != null; }
        }

        public bool isDone
        {
            get { return task != null && task.IsCompleted; }
        }

        public void SetRequestHeader(string name, string value)
        {
            headers[name] = value;
        }

        public AsyncOperation Send()
        {
            task = Run();
            // This stub always returns null, so a coroutine that yields the result resumes on the
            // next frame without waiting for the reply, while Unity returns an operation that
            // completes with the request; here, poll isDone to wait for the reply.
            return null;
        }

        private async Task Run()
        {
            try
            {
                var message = new HttpRequestMessage(new HttpMethod(method), url);
                if (uploadHandler != null)
                {
                    message.Content = new ByteArrayContent(uploadHandler.data);
                }
                foreach (var header in headers)
                {
                    if (!message.Headers.TryAddWithoutValidation(header.Key, header.Value) && message.Content != null)
                    {
                        message.Content.Headers.Remove(header.Key);
                        message.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
                    }
                }
                using (var response = await client.SendAsync(message, cancel.Token))
                {
                    responseCode = (long)response.StatusCode;
                    var body = await response.Content.ReadAsByteArrayAsync();
                    downloadHandler?.Receive(body);
                }
            }
            catch (Exception e)
            {
                error = e.GetBaseException().Message;
            }
        }

        public void Abort()
        {
            cancel.Cancel();
        }

        public void Dispose()
        {
            cancel.Dispose();
        }
    }
}
