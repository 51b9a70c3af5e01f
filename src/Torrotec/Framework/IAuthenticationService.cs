using RSG;

namespace Torrotec.Framework
{
	/// <summary>
	/// Authenticates a player against the server, a web token or the cached credentials.
	/// </summary>
	public interface IAuthenticationService
	{
		IPromise<User> ServerAuthentication(string emailAddress, string password);

		bool JsonWebTokenAuthentication(string jsonWebToken, out User authenticatedUser);

		User LocalAuthentication(string emailAddress, string password);
	}
}
