/*
 * Common base for the endpoint classes. It holds no state and carries the resource name constants
 * they use. Each nested class pairs a Path, passed to OnResource as a URL segment, with a Type
 * where one exists, which is set as the JSON:API type of an outgoing DTO.
 */
using System;
using UnityEngine;
using System.IO;
using RSG;


namespace Torrotec.Framework.API.Endpoint
{
	public abstract class BaseEndpoint
	{
		protected BaseEndpoint() 
		{

		}

		public static class ApplicationSessionResource
		{
			public const string Path = "game-application-sessions";
			public const string Type = "game-application-session";
		}

		/// <summary>
		/// Inside BaseEndpoint and every subclass, the simple name DateTime refers to this nested
		/// class, so System.DateTime has to be written in full there.
		/// </summary>
		public static class DateTime
		{
			public const string Path = "time";
		}

		public static class GameResource
		{
			public const string Path = "games";
			public const string Type = "game";
		}

		public static class GroupResource
		{
			public const string Path = "groups";
			public const string Type = "group";
		}

		public static class MissionSessionResource
		{
			public const string Path = "game-mission-sessions";
			public const string Type = "game-mission-session";
		}

		public static class ObjectiveSessionResource
		{
			public const string Path = "game-objective-sessions";
			public const string Type = "game-objective-session";
		}

		public static class OrganisationResource
		{
			public const string Path = "organisations";
			public const string Type = "organisation";
		}

		public static class PlayerSessionResource
		{
			public const string Path = "game-player-sessions";
			public const string Type = "game-player-session";
		}
		
		public static class Token
		{
			public const string Path = "token";
		}

		public static class UserResource
		{
			public const string Path = "users";
			public const string Type = "user";
		}
	}
}
