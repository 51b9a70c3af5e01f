/*
 * Offers the same request, builder and pooling behavior as the UnityHTTP-based service, built on
 * UnityWebRequest. Each coroutine takes a new request object from a rotating pool.
 * CreateWebRequest fills it with the method, URL, headers, a UTF-8 upload body and a buffering
 * download handler. The coroutine then polls it per frame against an unscaled-time timeout. After
 * completion it checks the error flag, status code, JSON parsing and document errors in that
 * order. RequestDocument reports the error flag as ServerErrorException, while both resource
 * methods report it as NoConnectivityException.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using UnityEngine;
using RSG;
using UnityEngine.Experimental.Networking;
using Request = JsonApi.Request;
using Time = UnityEngine.Time;

namespace JsonApi
{
    /// <summary>
    /// Same contract as UnityHttpApiService, built on UnityWebRequest. Requests are disposed on
    /// every path once they are sent.
    /// </summary>
    public class UnityWebRequestApiService : IApiService
    {
        /// <summary>
        /// Next slot GetWebRequest hands out; it reaches the array length after the last slot is
        /// used.
        /// </summary>
        private int webRequestPoolIndex;
        /// <summary>
        /// Requests created ahead of use. The coroutines dispose each one after sending, and a
        /// disposed slot is never handed out again because wrapping replaces the whole array.
        /// </summary>
        private UnityWebRequest[] webRequestPool;

        /// <summary>
        /// Next builder slot for GetRequestBuilder.
        /// </summary>
        private int requestBuilderPoolIndex;
        private RequestBuilder[] requestBuilderPool;
        
        /// <summary>
        /// Most recently parsed documents, bounded to poolSize entries by AddResponseToPool.
        /// </summary>
        private List<Document> responsePool;

        /// <summary>
        /// A poolSize below 1 throws ArgumentException; otherwise poolSize requests and builders
        /// are created up front.
        /// </summary>
        public UnityWebRequestApiService(int poolSize)
        {
            if (poolSize < 1)
            {
                throw new ArgumentException("pool size must be bigger than 0");
            }
            
            // Create pool of requests to use
            webRequestPool = new UnityWebRequest[poolSize];
            for (var i = 0; i < webRequestPool.Length; i++)
            {
                webRequestPool[i] = new UnityWebRequest();
            }
            
            // Create pool of request builders to use
            requestBuilderPool = new RequestBuilder[poolSize];
            for (var i = 0; i < requestBuilderPool.Length; i++)
            {
                requestBuilderPool[i] = new RequestBuilder();
            }

            responsePool = new List<Document>(poolSize);
        }
        
        /// <summary>
        /// Rotates through the builder slots. When all are out, it refills every slot with a new
        /// builder and returns slot 0, so no builder is returned twice.
        /// </summary>
        public RequestBuilder GetRequestBuilder()
        {
            if (requestBuilderPoolIndex == requestBuilderPool.Length)
            {
                // Reset the pool
                for (var i = 0; i < requestBuilderPool.Length; i++)
                {
                    requestBuilderPool[i] = new RequestBuilder();
                }

                requestBuilderPoolIndex = 0;
            }

            return requestBuilderPool[requestBuilderPoolIndex++];
        }
        
        /// <summary>
        /// Coroutine that settles the promise with the whole parsed document, or rejects it with
        /// the exception for the first check that fails.
        /// </summary>
        public IEnumerator RequestDocument(global::RSG.Promise<Document> promise, Request jsonApiRequest)
        {
            // Runs before CreateWebRequest, so an offline device takes no request from the pool.
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                promise.Reject(new NoConnectivityException("The internet is not reachable."));
                yield break;
            }
            
            // Seconds waited so far, accumulated from unscaled frame time so that changes to
            // Time.timeScale do not affect the timeout.
            var timer = 0.0f;
            var request = CreateWebRequest(jsonApiRequest);
            request.Send();
				
            while(!request.isDone)
            {	
                timer += Time.unscaledDeltaTime;
                // Once TimeOut is exceeded, the transfer is aborted before it is disposed, and the
                // promise is rejected afterwards.
                if(timer > jsonApiRequest.TimeOut)
                {
                    request.Abort();
                    request.Dispose();
                    promise.Reject(new TimeOutException("The request has timed out."));
                    yield break;

                }
					
                yield return null;	
            }

            // The error flag covers failures reported by UnityWebRequest itself; here they reject
            // as ServerErrorException carrying request.error.
            if (request.isError)
            {
                request.Dispose();
                promise.Reject(new ServerErrorException(request.error));
                yield break;
            }

            // responseCode is a long. It is narrowed to int for the range checks and the enum
            // casts, so 404 maps to the HttpClientErrorCode whose value is 404.
            if (ResponseCodeIsClientError((int) request.responseCode))
            {
                promise.Reject(new HttpClientErrorException((HttpClientErrorCode)(int) request.responseCode));
                request.Dispose();
                yield break;
            }
            if (ResponseCodeIsServerError((int) request.responseCode))
            {
                promise.Reject(new HttpServerErrorException((HttpServerErrorCode)(int) request.responseCode));
                request.Dispose();
                yield break;
            }

            Document doc;
            // The body is read here, before the request is disposed; when parsing fails, the raw
            // text is appended to the rejection message.
            if (!request.downloadHandler.text.TryJsonDeserialize(out doc))
            {
                promise.Reject(new ApiFormatException("Could not parse server response to JsonApi Document format. \n" 
                                                      + request.downloadHandler.text));
                request.Dispose();
                yield break;
            }
            
            // Stored before the error check, so documents that carry errors are also kept.
            AddResponseToPool(doc);

            if (doc.HasErrors)
            {
                request.Dispose();
                promise.Reject(new RequestErrorException(doc.Errors, "The server has returned errors on your request."));
                yield break;
            }
            
            // Disposed only after the document has been extracted from the body.
            request.Dispose();
            promise.Resolve(doc);
        }

        /// <summary>
        /// Same steps as RequestDocument, resolving the main resource as T. Here isError rejects as
        /// NoConnectivityException.
        /// </summary>
        public IEnumerator RequestResource<T>(global::RSG.Promise<T> promise, Request jsonApiRequest) where T : class, new()
        {
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                promise.Reject(new NoConnectivityException("The internet is not reachable."));
                yield break;
            }
            
            var timer = 0.0f;
            var request = CreateWebRequest(jsonApiRequest);
            request.Send();
				
            while(!request.isDone)
            {	
                timer += Time.unscaledDeltaTime;
                if(timer > jsonApiRequest.TimeOut)
                {
                    request.Abort();
                    request.Dispose();
                    promise.Reject(new TimeOutException("The request has timed out."));
                    yield break;

                }
					
                yield return null;	
            }

            if (request.isError)
            {
                request.Dispose();
                promise.Reject(new NoConnectivityException("The internet is not reachable."));
                yield break;
            }

            if (ResponseCodeIsClientError((int) request.responseCode))
            {
                promise.Reject(new HttpClientErrorException((HttpClientErrorCode)(int) request.responseCode));
                request.Dispose();
                yield break;
            }
            if (ResponseCodeIsServerError((int) request.responseCode))
            {
                promise.Reject(new HttpServerErrorException((HttpServerErrorCode)(int) request.responseCode));
                request.Dispose();
                yield break;
            }

            Document doc;
            if (!request.downloadHandler.text.TryJsonDeserialize(out doc))
            {
                promise.Reject(new ApiFormatException("Could not parse server response to JsonApi Document format. \n" 
                                                      + request.downloadHandler.text));
                request.Dispose();
                yield break;
            }
            
            AddResponseToPool(doc);

            if (doc.HasErrors)
            {
                request.Dispose();
                promise.Reject(new RequestErrorException(doc.Errors, "The server has returned errors on your request."));
                yield break;
            }
            
            request.Dispose();
            // Resolves with the main resource converted to T rather than with the whole document.
            promise.Resolve(doc.GetMainResource<T>());
        }

        /// <summary>
        /// Same steps as RequestResource, including the error flag rejecting as
        /// NoConnectivityException; it resolves with the main resource read as a List of T.
        /// </summary>
        public IEnumerator RequestResourceCollection<T>(global::RSG.Promise<IEnumerable<T>> promise, Request jsonApiRequest) where T : class, new()
        {
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                promise.Reject(new NoConnectivityException("The internet is not reachable."));
                yield break;
            }
            
            var timer = 0.0f;
            var request = CreateWebRequest(jsonApiRequest);
            request.Send();
				
            while(!request.isDone)
            {	
                timer += Time.unscaledDeltaTime;
                if(timer > jsonApiRequest.TimeOut)
                {
                    request.Abort();
                    request.Dispose();
                    promise.Reject(new TimeOutException("The request has timed out."));
                    yield break;
                }
					
                yield return null;	
            }

            if (request.isError)
            {
                request.Dispose();
                promise.Reject(new NoConnectivityException("The internet is not reachable."));
                yield break;
            }

            if (ResponseCodeIsClientError((int) request.responseCode))
            {
                promise.Reject(new HttpClientErrorException((HttpClientErrorCode)(int) request.responseCode));
                request.Dispose();
                yield break;
            }
            if (ResponseCodeIsServerError((int) request.responseCode))
            {
                promise.Reject(new HttpServerErrorException((HttpServerErrorCode)(int) request.responseCode));
                request.Dispose();
                yield break;
            }

            Document doc;
            if (!request.downloadHandler.text.TryJsonDeserialize(out doc))
            {
                promise.Reject(new ApiFormatException("Could not parse server response to JsonApi Document format. \n" 
                                                      + request.downloadHandler.text));
                request.Dispose();
                yield break;
            }
            
            AddResponseToPool(doc);

            if (doc.HasErrors)
            {
                request.Dispose();
                promise.Reject(new RequestErrorException(doc.Errors, "The server has returned errors on your request."));
                yield break;
            }
            
            request.Dispose();
            // The List of T serves as the IEnumerable of T that the promise expects.
            promise.Resolve(doc.GetMainResource<List<T>>());
        }
        
        /// <summary>
        /// Empties the list when Count reaches its capacity and then adds, so the capacity stays at
        /// poolSize. With poolSize 2, the third document clears the first two and is stored alone.
        /// </summary>
        private void AddResponseToPool(Document doc)
        {
            if (responsePool.Capacity == responsePool.Count)
            {
                responsePool.Clear();
            }
            
            responsePool.Add(doc);
        }

        /// <summary>
        /// Hands out each slot once. After the last slot, every slot gets a new UnityWebRequest and
        /// counting restarts at 0, so with poolSize 2 the third call returns a fresh slot 0.
        /// </summary>
        private UnityWebRequest GetWebRequest()
        {
            if (webRequestPoolIndex == webRequestPool.Length)
            {
                // Reset the pool
                for (var i = 0; i < webRequestPool.Length; i++)
                {
                    webRequestPool[i] = new UnityWebRequest();
                }

                webRequestPoolIndex = 0;
            }

            return webRequestPool[webRequestPoolIndex++];
        }

        /// <summary>
        /// Fills a pooled request from the JSON:API Request: the method, the URL, the headers, an
        /// optional UTF-8 body and a buffer to collect the response.
        /// </summary>
        private UnityWebRequest CreateWebRequest(Request jsonApiRequest)
        {
            var request = GetWebRequest();
            
            request.method = jsonApiRequest.HttpMethod.ToString();
            try
            {
                // Looks up a non-public instance method by name through reflection; if no such
                // method exists, GetMethod returns null and the Invoke call throws.
                var internalSetUrl = typeof(UnityWebRequest).GetMethod("InternalSetUrl", BindingFlags.NonPublic | BindingFlags.Instance);
                internalSetUrl.Invoke(request, new object[] {jsonApiRequest.FullUrl});
            }
            catch
            {
                // Fallback used whenever the reflective call throws, including when the method is
                // not found.
                request.url = jsonApiRequest.FullUrl;
            }
					
            // add headers
            foreach(var header in jsonApiRequest.Headers)
            {
                request.SetRequestHeader(header.Key, header.Value);
            }
            
            // add payload
            if (!string.IsNullOrEmpty(jsonApiRequest.Payload))
            {
                // The payload string is sent as its UTF-8 bytes; with no payload, no upload
                // handler is attached.
                var raw = Encoding.UTF8.GetBytes(jsonApiRequest.Payload);
                request.uploadHandler = new UploadHandlerRaw(raw);
            }
            
            // Attached on every request, so downloadHandler.text is available to the coroutines
            // after completion.
            request.downloadHandler = new DownloadHandlerBuffer();
            

            return request;
        }
        
        /// <summary>
        /// True for 500 through 599; the coroutines pass responseCode already narrowed to int.
        /// </summary>
        private static bool ResponseCodeIsServerError(int code)
        {
            return code >= 500 && code < 600;
        }

        /// <summary>
        /// True for 400 through 499, so 404 is a client error and 500 is not.
        /// </summary>
        private static bool ResponseCodeIsClientError(int code)
        {
            return code >= 400 && code < 500;
        }
    }
}
