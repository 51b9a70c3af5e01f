using System.Collections;
using System.Collections.Generic;

namespace JsonApi
{
	/// <summary>
	/// Sends JSON:API requests. Each Request method is a coroutine that settles the promise with
	/// the reply or rejects it with the error.
	/// </summary>
	public interface IApiService
	{
		RequestBuilder GetRequestBuilder();

		IEnumerator RequestDocument(global::RSG.Promise<Document> promise, Request request);

		IEnumerator RequestResource<T>(global::RSG.Promise<T> promise, Request request) where T : class, new();

		IEnumerator RequestResourceCollection<T>(global::RSG.Promise<IEnumerable<T>> promise, Request request) where T : class, new();
	}
}
