/*
 * Holds an email address and password as read-only values; the fsProperty attributes let
 * FullSerializer read and write the private fields, and the parameterless constructor creates an
 * empty instance for it.
 */
using FullSerializer;

namespace Torrotec.Framework
{
	public class CachedCredentials
	{
		[fsProperty]
		private string emailAddress;

		[fsProperty]
		private string password;

		public CachedCredentials(string emailAddress, string password)
		{
			this.emailAddress = emailAddress;
			this.password = password;
		}

		public CachedCredentials()
		{
		}

		public string EmailAddress
		{
			get
			{
				return emailAddress;
			}
		}

		public string Password
		{
			get
			{
				return password;
			}
		}
	}
}
