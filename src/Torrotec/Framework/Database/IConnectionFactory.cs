namespace Torrotec.Framework.Database {
	/// <summary>
	/// Makes the database ready for this platform and hands the connection to the callback.
	/// </summary>
	public interface IConnectionFactory {
		void Create (VersionService versionService, ConnectionFactoryCallback connectionFactoryCallback);
	}
}
