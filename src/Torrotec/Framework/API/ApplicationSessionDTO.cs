/*
 * Payload for an application session. It adds to SessionBaseDTO the fields that
 * ApplicationSessions.PutOne fills in. FullSerializer writes each private [fsProperty] field, and
 * the public properties are plain get/set wrappers around them.
 */
using System;
using FullSerializer;

namespace Torrotec.Framework.API
{
	
	public class ApplicationSessionDTO : SessionBaseDTO
	{
		[fsProperty]
		private Guid applicationId;
		
		[fsProperty]
		private string platform;
		
		
		[fsProperty]
		private SystemInfo systemInfo;
		
		/// <summary>
		/// Filled from the session's PlayerSessions count at the moment the document is built, not
		/// read back from the server.
		/// </summary>
		[fsProperty]
		private int playerSessionCount;
		
		[fsProperty]
		private string applicationVersion;
		
		[fsProperty]
		private int serialNumber;

		public ApplicationSessionDTO()
		{

		}

		public Guid ApplicationId {
			get {
				return applicationId;
			}
			set {
				applicationId = value;
			}
		}

		public string Platform {
			get {
				return platform;
			}
			set {
				platform = value;
			}
		}

		public SystemInfo SystemInfo {
			get {
				return systemInfo;
			}
			set {
				systemInfo = value;
			}
		}

		public int PlayerSessionCount {
			get {
				return playerSessionCount;
			}
			set {
				playerSessionCount = value;
			}
		}

		public string ApplicationVersion {
			get {
				return applicationVersion;
			}
			set {
				applicationVersion = value;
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
	}
}
