/*
 * Objective session payload filled by ObjectiveSessions.PutOne, linking the objective to its
 * mission session through missionSessionId. FullSerializer writes the [fsProperty] fields behind
 * the plain properties.
 */
using System;
using FullSerializer;

namespace Torrotec.Framework.API
{
	
	public class ObjectiveSessionDTO : SessionBaseDTO
	{
		[fsProperty]
		private Guid missionSessionId;
		
		[fsProperty]
		private Guid objectiveId;
		
		[fsProperty]
		private string objectiveResult;
		
		[fsProperty]
		private int score;
		
		[fsProperty]
		private int serialNumber; 
		public ObjectiveSessionDTO()
		{
			
		}

		public Guid MissionSessionId {
			get {
				return missionSessionId;
			}
			set {
				missionSessionId = value;
			}
		}

		public Guid ObjectiveId {
			get {
				return objectiveId;
			}
			set {
				objectiveId = value;
			}
		}

		public string ObjectiveResult {
			get {
				return objectiveResult;
			}
			set {
				objectiveResult = value;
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

		public int SerialNumber {
			get {
				return serialNumber;
			}
			set {
				serialNumber = value;
			}
		}

		/// <summary>
		/// Maps the same MissionResult enum as MissionSessionDTO, to the same four lowercase
		/// strings; for example, Failed gives "failed". Any other value throws, so both copies must
		/// change together if the enum gains members.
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
