/*
 * Uploads one objective session with a PUT on the game-objective-sessions resource under the
 * session's id. When SendSessionData is on, PutOne copies the session, its parent mission session
 * id, objective id, result string and score into an ObjectiveSessionDTO. It wraps that in a
 * Document and sends it with the ApiConfig headers and the bearer token. When SendSessionData is
 * off, a rejected promise comes back and nothing is sent.
 */
using System;
using JsonApi;
using RSG;
using UnityEngine;

namespace Torrotec.Framework.API.Endpoint
{
	public class ObjectiveSessions : BaseEndpoint
	{
		private readonly Torrotec.Framework.API.ApiConfig config;
		private readonly JsonApi.IApiService apiService;
		private readonly GameProperties properties;
		
		public ObjectiveSessions(Torrotec.Framework.API.ApiConfig config, JsonApi.IApiService apiService, GameProperties properties)
		: base()
		{
			this.config = config;
			this.apiService = apiService;
			this.properties = properties;
		}
		
		public IPromise<Document> PutOne(string bearer, ObjectiveSession session)
		{
			if(!properties.SendSessionData)
				return Promise<Document>.Rejected(new SendSessionDataUnavailableException("SendSessionData is off."));
			
			Promise<Document> promise = new Promise<Document>();
			
			// The result goes through ObjectiveSessionDTO.ConvertMissionResult, which throws for
			// values outside its four cases. That exception leaves PutOne directly rather than
			// through the promise.
			Document doc = new DocumentBuilder()
				.SetPrimaryData<ObjectiveSessionDTO>(new ObjectiveSessionDTO()
					                                     {
						Type = ObjectiveSessionResource.Type,
						Id = session.Id.ToString(),
						SessionEndType = SessionBaseDTO.ConvertSessionEndType(session.GetSessionEndType()),
						StartedAt = session.StartedAt,
						StoppedAt = session.EndedAt,
						AppSpecificData = session.CustomData,
						SerialNumber = session.SerialNumber,
						MissionSessionId = session.MissionSessionID,
						ObjectiveId = session.ObjectiveId,
						ObjectiveResult = ObjectiveSessionDTO.ConvertMissionResult(session.GetResult()),
						Score = session.Score
					                                     }
				)
				.Build();
			
			var request = new RequestBuilder()
				.WithHttpMethod(JsonApi.HttpMethod.PUT)
				.ToApiUrl(config.BaseUrl)
				.OnResource(ObjectiveSessionResource.Path)
				.One(session.Id.ToString())
				.WithHeader("X-API-Version", config.Apiversion.ToString())
				.WithHeader("X-API-Key", config.ApiKey)
				.WithHeader("Content-Type", config.ContentType)
				.WithHeader("Accept", config.AcceptType)
				.WithHeader("Authorization", "bearer " + bearer)
				.WithPayload(doc)
				.Build();
			
			CoroutineFactory.Create(apiService.RequestDocument(promise, request));
			return promise;
		}
	}
}
