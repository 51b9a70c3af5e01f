/*
 * Uploads one mission session with a PUT on the game-mission-sessions resource under the session's
 * id. PutOne stops early with a rejected promise if SendSessionData is off. Otherwise it copies
 * the session into a MissionSessionDTO, converting its end type and result to their API strings,
 * wraps it in a Document, and sends it with the ApiConfig headers and the bearer token.
 */
using System;
using JsonApi;
using RSG;
using UnityEngine;

namespace Torrotec.Framework.API.Endpoint
{
	public class MissionSessions : BaseEndpoint
	{
		private readonly Torrotec.Framework.API.ApiConfig config;
		private readonly JsonApi.IApiService apiService;
		private readonly GameProperties properties;
		
		public MissionSessions(Torrotec.Framework.API.ApiConfig config, JsonApi.IApiService apiService, GameProperties properties)
		: base()
		{
			this.config = config;
			this.apiService = apiService;
			this.properties = properties;
		}
		
		public IPromise<Document> PutOne(string bearer, MissionSession session)
		{
			if(!properties.SendSessionData)
				return Promise<Document>.Rejected(new SendSessionDataUnavailableException("SendSessionData is off."));
			
			Promise<Document> promise = new Promise<Document>();
			
			// ConvertMissionResult throws for a result outside its four cases. That exception
			// escapes PutOne directly instead of rejecting a promise.
			Document doc = new DocumentBuilder()
				.SetPrimaryData<MissionSessionDTO>(new MissionSessionDTO()
				{
					Type = MissionSessionResource.Type,
					Id = session.Id.ToString(),
					SessionEndType = SessionBaseDTO.ConvertSessionEndType(session.GetSessionEndType()),
					StartedAt = session.StartedAt,
					StoppedAt = session.EndedAt,
					AppSpecificData = session.CustomData,
					SerialNumber = session.SerialNumber,
					MissionId = session.MissionId,
					MissionResult = MissionSessionDTO.ConvertMissionResult(session.GetResult()),
					Score = session.GetScore(),
					ObjectivesSumOfScores = session.GetScore(),
					ObjectiveSessionCount = session.ObjectiveSessions.Count,
					PlayerSessionId = session.PlayerSessionID
				})
				.Build();
			
			var request = new RequestBuilder()
				.WithHttpMethod(JsonApi.HttpMethod.PUT)
				.ToApiUrl(config.BaseUrl)
				.OnResource(MissionSessionResource.Path)
				.One(session.Id.ToString())
				.WithHeader("X-API-Version", config.Apiversion.ToString())
				.WithHeader("X-API-Key", config.ApiKey)
				.WithHeader("Content-Type", config.ContentType)
				.WithHeader("Accept", config.AcceptType)
				.WithHeader("Authorization", "bearer " + bearer)
				.WithPayload(doc)
				.Build();
			
			// PutOne does not settle the promise itself; it hands it to the RequestDocument
			// coroutine and returns it.
			CoroutineFactory.Create(apiService.RequestDocument(promise, request));
			return promise;
		}
	}
}
