/*
 * Read-only settings every endpoint class uses to build a request: base URL, API key, Content-Type
 * and Accept values, and API version, all fixed in the constructor.
 */
namespace Torrotec.Framework.API
{
	public class ApiConfig
	{
		private readonly string baseUrl;
		private readonly string apiKey;
		private readonly string contentType;
		private readonly string acceptType;
		private readonly SymanticVersion apiVersion;

		public ApiConfig(string baseUrl, string apiKey, string contentType, string acceptType, SymanticVersion apiVersion)
		{
			this.baseUrl = baseUrl;
			this.apiKey = apiKey;
			this.contentType = contentType;
			this.acceptType = acceptType;
			this.apiVersion = apiVersion;
		}

		public string BaseUrl
		{
			get { return baseUrl; }
		}

		public string ApiKey
		{
			get { return apiKey; }
		}
		public string ContentType
		{
			get { return contentType; }
		}

		public string AcceptType
		{
			get { return acceptType; }
		}

		/// <summary>
		/// Each endpoint sends this value's ToString() form as the X-API-Version header.
		/// </summary>
		public SymanticVersion Apiversion {
			get {
				return apiVersion;
			}
		}
	}
}
