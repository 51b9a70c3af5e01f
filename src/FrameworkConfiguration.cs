/*
 * Holds serialized settings that say whether data and performance reports are sent and where the
 * remote API is. Unity fills the protected fields from the asset, and the read-only properties
 * expose them unchanged, except for ApiUrl.
 */
using UnityEngine;

public class FrameworkConfiguration : ScriptableObject {
	[SerializeField]
	protected bool sendData;

	[SerializeField]
	protected bool sendPerformance;

	[SerializeField]
	protected string apiUrl;

	[SerializeField]
	protected string apiKey;

	[SerializeField]
	protected string apiVersion;

	[SerializeField]
	protected string gameId;

	public bool SendData {
		get {
			return sendData;
		}
	}

	public bool SendPerformance {
		get {
			return sendPerformance;
		}
	}

	public string ApiUrl {
		get {
			// Ensures a trailing slash so callers can append paths: "v1" becomes "v1/", while
			// "v1/" is returned as is. A null apiUrl throws here.
			if (!apiUrl.EndsWith ("/")) {
				return apiUrl + "/";
			}
			return apiUrl;
		}
	}

	public string ApiKey {
		get {
			return apiKey;
		}
	}

	public string ApiVersion {
		get {
			return apiVersion;
		}
	}

	public string GameId {
		get {
			return gameId;
		}
	}
}
