/*
 * Sends JSON:API requests through UnityHTTP from coroutines and settles RSG promises with the
 * parsed document, its main resource or a resource list. Each request method takes a fresh request
 * object from a rotating pool and fills it from the Request description in CreateWebRequest. It
 * then polls the request once per frame until it is done or timed out. It checks transport errors,
 * status codes, JSON parsing and document errors in that order, rejecting with a distinct
 * exception at the first failure. Request builders come from a second rotating pool, and parsed
 * documents are kept in a bounded list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using RSG;
using UnityHTTP;
using Request = JsonApi.Request;
using Time = UnityEngine.Time;

namespace JsonApi
{
    public class UnityHttpApiService : IApiService
    {
        /// <summary>
        /// Index of the next slot GetWebRequest hands out; it equals the pool length once every
        /// slot has been used.
        /// </summary>
        private int webRequestPoolIndex;
        /// <summary>
        /// Request objects created ahead of use; each slot is handed out once before the whole
        /// array is replaced.
        /// </summary>
        private global::UnityHTTP.Request[] webRequestPool;

        /// <summary>
        /// Index of the next builder GetRequestBuilder returns; it reaches the array length when
        /// all builders have been handed out.
        /// </summary>
        private int requestBuilderPoolIndex;
        private RequestBuilder[] requestBuilderPool;
        
        /// <summary>
        /// Holds the most recently parsed documents, at most poolSize of them, filled through
        /// AddResponseToPool.
        /// </summary>
        private List<Document> responsePool;

        /// <summary>
        /// Preallocates poolSize request objects and builders and sizes the document list; a
        /// poolSize below 1 throws ArgumentException.
        /// </summary>
        public UnityHttpApiService(int poolSize)
        {
            if (poolSize < 1)
            {
                throw new ArgumentException("pool size must be bigger than 0");
            }
            
            // Create pool of requests to use
            webRequestPool = new global::UnityHTTP.Request[poolSize];
            for (var i = 0; i < webRequestPool.Length; i++)
            {
                // Placeholder method and address; CreateWebRequest overwrites both before the
                // request is sent.
                webRequestPool[i] = new global::UnityHTTP.Request(string.Empty, "http://localhost");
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
        /// Returns builders in slot order; once all are out, every slot is refilled with a new
        /// builder and counting restarts, so no builder is returned twice. With poolSize 2, the
        /// first two calls yield slots 0 and 1, and the third call rebuilds the array and returns
        /// the new slot 0.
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
        /// Coroutine that fetches one document; each branch below settles the promise once and then
        /// ends the enumerator.
        /// </summary>
        public IEnumerator RequestDocument(global::RSG.Promise<Document> promise, Request myRequest)
        {
            // Checked before any request is taken from the pool, so an offline device uses up no
            // pool slot.
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                promise.Reject(new NoConnectivityException("The internet is not reachable."));
                yield break;
            }
            
            // Seconds waited so far, summed from unscaled frame time so that a paused or slowed
            // Time.timeScale does not stretch the timeout.
            var timer = 0.0f;     
            var request = CreateWebRequest(myRequest);
            request.Send();
				
            while(!request.isDone)
            {
                
                timer += Time.unscaledDeltaTime;
                // The test is strictly greater. With TimeOut 5 the rejection comes on the first
                // frame whose running total passes 5 seconds, about frame 301 at a steady 60 fps.
                if(timer > myRequest.TimeOut)
                {
                    promise.Reject(new TimeOutException("The request has timed out."));
                    yield break;
                }
					
                // Yields one frame between polls of isDone.
                yield return null;	
            }

            // Transport failures are checked before the status code and are reported with the
            // exception's message.
            if (request.exception != null)
            {
                promise.Reject(new ServerErrorException(request.exception.Message));
                yield break;
            }
            
            // 4xx statuses map onto HttpClientErrorCode by value, so 404 becomes the code whose
            // value is 404. Statuses outside 400 to 599 fall through to parsing.
            if (ResponseCodeIsClientError(request.response.status))
            {
                promise.Reject(new HttpClientErrorException((HttpClientErrorCode)request.response.status));
                yield break;
            }
            if (ResponseCodeIsServerError(request.response.status))
            {
                promise.Reject(new HttpServerErrorException((HttpServerErrorCode)request.response.status));
                yield break;
            }
            
            Document doc;
            // A body that does not deserialize as a Document rejects the promise, with the raw
            // text appended to the message.
            if (!request.response.Text.TryJsonDeserialize(out doc))
            {
                promise.Reject(new ApiFormatException("Could not parse server response to JsonApi Document format. \n"
                                                      + request.response.Text));
                yield break;
            }
            
            // Pooled before the error check, so documents that carry server errors are kept as
            // well.
            AddResponseToPool(doc);

            // A well-formed document can still carry an errors member; those errors are passed on
            // in RequestErrorException.
            if (doc.HasErrors)
            {
                promise.Reject(new RequestErrorException(doc.Errors, "The server has returned errors on your request."));
                yield break;
            }
            
            promise.Resolve(doc);
        }

        /// <summary>
        /// Same steps as RequestDocument, but it resolves with the main resource as T.
        /// </summary>
        public IEnumerator RequestResource<T>(global::RSG.Promise<T> promise, Request myRequest) where T : class, new()
        {
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                promise.Reject(new NoConnectivityException("The internet is not reachable."));
                yield break;
            }
            
            var timer = 0.0f;     
            var request = CreateWebRequest(myRequest);
            request.Send();
				
            while(!request.isDone)
            {
                
                timer += Time.unscaledDeltaTime;
                if(timer > myRequest.TimeOut)
                {
                    promise.Reject(new TimeOutException("The request has timed out."));
                    yield break;
                }
					
                yield return null;	
            }

            if (request.exception != null)
            {
                promise.Reject(new ServerErrorException(request.exception.Message));
                yield break;
            }
            
            if (ResponseCodeIsClientError(request.response.status))
            {
                promise.Reject(new HttpClientErrorException((HttpClientErrorCode)request.response.status));
                yield break;
            }
            if (ResponseCodeIsServerError(request.response.status))
            {
                promise.Reject(new HttpServerErrorException((HttpServerErrorCode)request.response.status));
                yield break;
            }
            
            Document doc;
            if (!request.response.Text.TryJsonDeserialize(out doc))
            {
                promise.Reject(new ApiFormatException("Could not parse server response to JsonApi Document format. \n"
                                                      + request.response.Text));
                yield break;
            }
            
            AddResponseToPool(doc);
            
            if (doc.HasErrors)
            {
                promise.Reject(new RequestErrorException(doc.Errors, "The server has returned errors on your request."));
                yield break;
            }
            
            // Only this final step differs: the main resource is converted to T instead of
            // resolving with the whole document.
            promise.Resolve(doc.GetMainResource<T>());
        }

        /// <summary>
        /// Same steps as RequestDocument, but it resolves with the main resource read as a List of
        /// T, which serves as the IEnumerable of T.
        /// </summary>
        public IEnumerator RequestResourceCollection<T>(global::RSG.Promise<IEnumerable<T>> promise, Request myRequest) where T : class, new()
        {
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                promise.Reject(new NoConnectivityException("The internet is not reachable."));
                yield break;
            }
            
            var timer = 0.0f;     
            var request = CreateWebRequest(myRequest);
            request.Send();
				
            while(!request.isDone)
            {
                
                timer += Time.unscaledDeltaTime;
                if(timer > myRequest.TimeOut)
                {
                    promise.Reject(new TimeOutException("The request has timed out."));
                    yield break;
                }
					
                yield return null;	
            }

            if (request.exception != null)
            {
                promise.Reject(new ServerErrorException(request.exception.Message));
                yield break;
            }
            
            if (ResponseCodeIsClientError(request.response.status))
            {
                promise.Reject(new HttpClientErrorException((HttpClientErrorCode)request.response.status));
                yield break;
            }
            if (ResponseCodeIsServerError(request.response.status))
            {
                promise.Reject(new HttpServerErrorException((HttpServerErrorCode)request.response.status));
                yield break;
            }
            
            Document doc;
            if (!request.response.Text.TryJsonDeserialize(out doc))
            {
                promise.Reject(new ApiFormatException("Could not parse server response to JsonApi Document format. \n"
                                                      + request.response.Text));
                yield break;
            }
            
            AddResponseToPool(doc);
            
            if (doc.HasErrors)
            {
                promise.Reject(new RequestErrorException(doc.Errors, "The server has returned errors on your request."));
                yield break;
            }
            
            promise.Resolve(doc.GetMainResource<List<T>>());
        }
        
        /// <summary>
        /// Clears the list when it is full and then adds, so it never grows past its initial
        /// capacity. With poolSize 3, the fourth document empties the list and becomes its only
        /// entry.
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
        /// Works like GetRequestBuilder: a used request object is never handed out again, because
        /// wrapping replaces every slot with a new one.
        /// </summary>
        private UnityHTTP.Request GetWebRequest()
        {
            if (webRequestPoolIndex == webRequestPool.Length)
            {
                // Reset the pool
                for (var i = 0; i < webRequestPool.Length; i++)
                {
                    webRequestPool[i] = new global::UnityHTTP.Request(string.Empty, "http://localhost");
                }

                webRequestPoolIndex = 0;
            }

            return webRequestPool[webRequestPoolIndex++];
        }

        /// <summary>
        /// Fills a pooled request from the JSON:API Request: the method from the enum's text, the
        /// full URL, each header and, when present, the body text.
        /// </summary>
        private global::UnityHTTP.Request CreateWebRequest(Request jsonApiRequest)
        {
            var request = GetWebRequest();
            
            // The enum value's name becomes the HTTP method string that is sent.
            request.method = jsonApiRequest.HttpMethod.ToString();
            request.uri = new Uri(jsonApiRequest.FullUrl);
					
            // add headers
            foreach(var header in jsonApiRequest.Headers)
            {
                request.AddHeader(header.Key, header.Value);
            }
            
            // add payload
            if (!string.IsNullOrEmpty(jsonApiRequest.Payload))
            {
                // Left unset for an empty or null payload; the pooled object was created fresh for
                // this slot, so no earlier body remains.
                request.Text = jsonApiRequest.Payload;
            }

            return request;
        }
        
        /// <summary>
        /// Half-open range: 500 through 599 count as server errors, and 600 does not.
        /// </summary>
        private static bool ResponseCodeIsServerError(int code)
        {
            return code >= 500 && code < 600;
        }

        /// <summary>
        /// True for 400 through 499, such as 404; 399 and 500 are excluded.
        /// </summary>
        private static bool ResponseCodeIsClientError(int code)
        {
            return code >= 400 && code < 500;
        }
    }
}
