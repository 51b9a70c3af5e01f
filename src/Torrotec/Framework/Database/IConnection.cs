using iBoxDB.LocalServer.DatabaseConfig;

namespace Torrotec.Framework.Database {
	/// <summary>
	/// An open or closed database connection that the contexts share.
	/// </summary>
	public interface IConnection {
		Config Config { get; }

		AutoBox Box { get; }

		void Open ();

		void Close ();
	}
}
