/*
 * Uploads one player session with a PUT on the game-player-sessions resource under the session's
 * id. PutOne returns a rejected promise when SendSessionData is off. Otherwise it copies the
 * session, its application session id, group id, player id and mission session count into a
 * PlayerSessionDTO, converting end type and authentication type to strings. It then sends the
 * Document with the ApiConfig headers and the bearer token.
 */
using System;
using JsonApi;
using RSG;
using UnityEngine;

namespace Torrotec.Framework.API.Endpoint
{
	public class PlayerSessions : BaseEndpoint
	{
		private readonly Torrotec.Framework.API.ApiConfig config;
		private readonly JsonApi.IApiService apiService;
		private readonly GameProperties properties;
		
		public PlayerSessions(Torrotec.Framework.API.ApiConfig config, JsonApi.IApiService apiService, GameProperties properties)
		: base()
		{
			this.config = config;
			this.apiService = apiService;
			this.properties = properties;
		}
		
		public IPromise<Document> PutOne(string bearer, PlayerSession session)
		{
			if(!properties.SendSessionData)
				return Promise<Document>.Rejected(new SendSessionDataUnavailableException("SendSessionData is off."));
			
			Promise<Document> promise = new Promise<Document>();
			
			// ConvertAuthenticationType accepts only Remote, Cached and WebToken; any other value
			// throws here, so the caller sees an exception rather than a rejection.
			// MissionSessionCount is the size of MissionSessions when the document is built.
			Document doc = new DocumentBuilder()
				.SetPrimaryData<PlayerSessionDTO>(new PlayerSessionDTO()
					                                 {
						Type = PlayerSessionResource.Type,
						Id = session.Id.ToString(),
						SessionEndType = SessionBaseDTO.ConvertSessionEndType(session.GetSessionEndType()),
						StartedAt = session.StartedAt,
						StoppedAt = session.EndedAt,
						AppSpecificData = session.CustomData,
						SerialNumber = session.SerialNumber,
						ApplicationSessionId = session.ApplicationSessionID,
						GroupId = session.PlayerGroupId,
						MissionSessionCount = session.MissionSessions.Count,
						PlayerId = session.PlayerId,
						AuthenticationType = PlayerSessionDTO.ConvertAuthenticationType(session.GetAuthenticationType())
					                                 }
				)
				.Build();
			
			var request = new RequestBuilder()
				.WithHttpMethod(JsonApi.HttpMethod.PUT)
				.ToApiUrl(config.BaseUrl)
				.OnResource(PlayerSessionResource.Path)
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
