/*
 * Mission session payload that MissionSessions.PutOne fills and FullSerializer writes through the
 * private [fsProperty] fields; the properties only wrap those fields. ConvertMissionResult turns
 * the framework's MissionResult into the lowercase string stored in missionResult.
 */
using System;
using FullSerializer;

namespace Torrotec.Framework.API
{
	
	public class MissionSessionDTO : SessionBaseDTO
	{
		[fsProperty]
		private Guid playerSessionId;
		
		[fsProperty]
		private Guid missionId;
		
		/// <summary>
		/// Holds one of "aborted", "completed", "failed" or "unknown" when set through
		/// ConvertMissionResult.
		/// </summary>
		[fsProperty]
		private string missionResult;
		
		[fsProperty]
		private int objectiveSessionCount;
		
		[fsProperty]
		private int score;
		
		[fsProperty]
		private int objectivesSumOfScores;
		
		[fsProperty]
		private int serialNumber; 


		public MissionSessionDTO() {}

		public Guid PlayerSessionId {
			get {
				return playerSessionId;
			}
			set {
				playerSessionId = value;
			}
		}

		public Guid MissionId {
			get {
				return missionId;
			}
			set {
				missionId = value;
			}
		}

		public string MissionResult {
			get {
				return missionResult;
			}
			set {
				missionResult = value;
			}
		}

		public int ObjectiveSessionCount {
			get {
				return objectiveSessionCount;
			}
			set {
				objectiveSessionCount = value;
			}
		}

		public int Score {
			get {
				return score;
			}
			set {
				score = value;
			}
		}

		public int ObjectivesSumOfScores {
			get {
				return objectivesSumOfScores;
			}
			set {
				objectivesSumOfScores = value;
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
		/// Each of the four enum members maps to its lowercase name, so Completed gives
		/// "completed". Any other value, such as an integer cast to MissionResult, reaches default
		/// and throws.
		/// </summary>
		public static string ConvertMissionResult(MissionResult missionResult)
		{
			switch (missionResult)
			{
				case Torrotec.Framework.MissionResult.Aborted:
					return "aborted";
				case Torrotec.Framework.MissionResult.Completed:
					return "completed";
				case Torrotec.Framework.MissionResult.Failed:
					return "failed";
				case Torrotec.Framework.MissionResult.Unknown:
					return "unknown";
				default:
					throw new Exception("missionResult type not convertable.");
			}
		}
	}

}
