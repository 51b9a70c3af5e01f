/*
 * Player session payload filled by PlayerSessions.PutOne, tying the player to an application
 * session and a group. FullSerializer writes the [fsProperty] fields behind the properties.
 */
using System;
using FullSerializer;

namespace Torrotec.Framework.API
{
	
	public class PlayerSessionDTO : SessionBaseDTO
	{
		[fsProperty]
		private Guid applicationSessionId;

		[fsProperty]
		private Guid playerId;

		[fsProperty]
		private Guid groupId;

		/// <summary>
		/// Set from ConvertAuthenticationType, so it holds one of three lowercase strings.
		/// </summary>
		[fsProperty]
		private string authenticationType;

		[fsProperty]
		private int missionSessionCount;

		[fsProperty]
		private int serialNumber; 


		public PlayerSessionDTO()
		{
		}

		public Guid ApplicationSessionId {
			get {
				return applicationSessionId;
			}
			set {
				applicationSessionId = value;
			}
		}

		public Guid PlayerId {
			get {
				return playerId;
			}
			set {
				playerId = value;
			}
		}

		public Guid GroupId {
			get {
				return groupId;
			}
			set {
				groupId = value;
			}
		}

		public string AuthenticationType {
			get {
				return authenticationType;
			}
			set {
				authenticationType = value;
			}
		}

		public int MissionSessionCount {
			get {
				return missionSessionCount;
			}
			set {
				missionSessionCount = value;
			}
		}

		public int SerialNumber {
			get {
				return serialNumber;
			}
			set {
				serialNumber = value;
			}
		}

		/// <summary>
		/// Remote gives "remote", Cached gives "cached" and WebToken gives "webtoken". Any other
		/// value reaches default and throws, and PlayerSessions.PutOne lets that exception escape
		/// to its caller.
		/// </summary>
		public static string ConvertAuthenticationType(AuthenticationType authenticationType)
		{
			switch (authenticationType)
			{
				case Torrotec.Framework.AuthenticationType.Remote:
					return "remote";
				case Torrotec.Framework.AuthenticationType.Cached:
					return "cached";
				case Torrotec.Framework.AuthenticationType.WebToken:
					return "webtoken";
				default:
					throw new Exception("authentication type not convertable.");
			}
		}
	}
}
