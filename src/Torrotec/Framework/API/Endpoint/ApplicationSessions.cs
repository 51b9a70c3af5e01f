/*
 * Sends one application session to the API as a JSON:API document, through a PUT on the
 * game-application-sessions resource under the session's id. PutOne first checks the game's
 * SendSessionData switch. It then flattens the session, the running platform, the game id, the
 * bundle version and system info into an ApplicationSessionDTO and wraps that in a Document. It
 * builds a request carrying the ApiConfig headers and runs it as a coroutine that receives a
 * promise, and the caller gets that same promise back.
 */
using System;
using JsonApi;
using RSG;
using UnityEngine;

namespace Torrotec.Framework.API.Endpoint
{
	public class ApplicationSessions : BaseEndpoint
	{
		private readonly Torrotec.Framework.API.ApiConfig config;
		private readonly JsonApi.IApiService apiService;
		private readonly GameProperties properties;
		private readonly IGamePreferenceService gamePreferenceService;
		
		public ApplicationSessions(Torrotec.Framework.API.ApiConfig config, JsonApi.IApiService apiService, GameProperties properties, IGamePreferenceService gamePreferenceService)
		: base()
		{
			this.config = config;
			this.apiService = apiService;
			this.properties = properties;
			this.gamePreferenceService = gamePreferenceService;
		}
		
		public IPromise<Document> PutOne(ApplicationSession session)
		{
			// When session sending is off, no document or request is built. The caller gets an
			// already rejected promise carrying SendSessionDataUnavailableException instead of an
			// exception thrown here.
			if(!properties.SendSessionData)
				return Promise<Document>.Rejected(new SendSessionDataUnavailableException("SendSessionData is off."));
			
			
			Promise<Document> promise = new Promise<Document>();
			
			// The DTO's Id and the URL's id segment both come from session.Id.ToString(), so the
			// document and the address name the same resource.
			Document doc = new DocumentBuilder()
				.SetPrimaryData<ApplicationSessionDTO>(new ApplicationSessionDTO()
					{
						Type = ApplicationSessionResource.Type, 
						Id = session.Id.ToString(),
						Platform = ConvertPlatform(),
						SessionEndType = SessionBaseDTO.ConvertSessionEndType(session.GetSessionEndType()),
						StartedAt = session.StartedAt,
						StoppedAt = session.EndedAt,
						AppSpecificData = session.CustomData,
						SerialNumber = session.SerialNumber,
						PlayerSessionCount = session.PlayerSessions.Count,
						ApplicationId = properties.GameId,
						ApplicationVersion = CurrentBundleVersion.version,
						SystemInfo = new SystemInfo(gamePreferenceService)
					})
				.Build();
			
			// Unlike the other session endpoints, this request carries no Authorization header;
			// only the API key headers identify the caller.
			var request = new RequestBuilder()
				.WithHttpMethod(JsonApi.HttpMethod.PUT)
				.ToApiUrl(config.BaseUrl)
				.OnResource(ApplicationSessionResource.Path)
				.One(session.Id.ToString())
				.WithHeader("X-API-Version", config.Apiversion.ToString())
				.WithHeader("X-API-Key", config.ApiKey)
				.WithHeader("Content-Type", config.ContentType)
				.WithHeader("Accept", config.AcceptType)
				.WithPayload(doc)
				.Build();
			
			// This method never resolves or rejects the promise itself; that is left to the
			// coroutine built from apiService.RequestDocument.
			CoroutineFactory.Create(apiService.RequestDocument(promise, request));
			return promise;
		}

		/// <summary>
		/// Maps Unity's Application.platform to the name of a Platforms member. For example,
		/// WSAPlayerX64 gives "WUA" and OSXEditor gives "Editor". The three WSA player variants
		/// share WUA, both editors share Editor and both web players share WebPlayer. Every
		/// platform without its own mapping, including the default case, falls back to Unknown.
		/// </summary>
		private static string ConvertPlatform()
		{
			switch (Application.platform) {

				case RuntimePlatform.Android:
					return Platforms.Android.ToString();

				case RuntimePlatform.BB10Player:
					return Platforms.Unknown.ToString();

				case RuntimePlatform.IPhonePlayer:
					return Platforms.IOS.ToString();

				case RuntimePlatform.LinuxPlayer:
					return Platforms.Linux.ToString();

				case RuntimePlatform.OSXDashboardPlayer:
					return Platforms.Unknown.ToString();

				case RuntimePlatform.OSXEditor:
					return Platforms.Editor.ToString();

				case RuntimePlatform.OSXPlayer:
					return Platforms.OSX.ToString();

				case RuntimePlatform.OSXWebPlayer:
					return Platforms.WebPlayer.ToString();

				case RuntimePlatform.PS3:
					return Platforms.Unknown.ToString();

				case RuntimePlatform.PS4:
					return Platforms.Unknown.ToString();

				case RuntimePlatform.PSM:
					return Platforms.Unknown.ToString();

				case RuntimePlatform.PSP2:
					return Platforms.Unknown.ToString();

				case RuntimePlatform.SamsungTVPlayer:
					return Platforms.Unknown.ToString();

				case RuntimePlatform.TizenPlayer:
					return Platforms.Unknown.ToString();

				case RuntimePlatform.WP8Player:
					return Platforms.Unknown.ToString();

				case RuntimePlatform.WSAPlayerARM:
					return Platforms.WUA.ToString();

				case RuntimePlatform.WSAPlayerX64:
					return Platforms.WUA.ToString();

				case RuntimePlatform.WSAPlayerX86:
					return Platforms.WUA.ToString();

				case RuntimePlatform.WebGLPlayer:
					return Platforms.WebGL.ToString();

				case RuntimePlatform.WiiU:
					return Platforms.Unknown.ToString();

				case RuntimePlatform.WindowsEditor:
					return Platforms.Editor.ToString();

				case RuntimePlatform.WindowsPlayer:
					return Platforms.Windows.ToString();

				case RuntimePlatform.WindowsWebPlayer:
					return Platforms.WebPlayer.ToString();

				case RuntimePlatform.XBOX360:
					return Platforms.Unknown.ToString();

				case RuntimePlatform.XboxOne:
					return Platforms.Unknown.ToString();

				case RuntimePlatform.tvOS:
					return Platforms.Unknown.ToString();

				default:
					return Platforms.Unknown.ToString();
			}
		}
	}
}
