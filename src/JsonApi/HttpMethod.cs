namespace JsonApi
{
	/// <summary>
	/// The HTTP verb of a request; its name is sent as the method.
	/// </summary>
	public enum HttpMethod
	{
		GET,
		POST,
		PUT
	}
}
