/*
 * Gives the Unity editor one shared connection opened directly on the streaming assets folder,
 * with no copy, migration or version check. EditorConnectionSingleton keeps the first connection
 * built, so later Create calls hand back that same instance. A null callback is allowed and
 * skipped.
 */
using UnityEngine;

namespace Torrotec.Framework.Database {

	public static class EditorConnectionSingleton {
		private static IConnection connection = null;

		public static IConnection Connection {
			get {
				return connection;
			}
			set {
				connection = value;
			}
		}
	}

	public class EditorConnectionFactory : IConnectionFactory {

		public EditorConnectionFactory () {
		}

		public void Create (VersionService versionService, ConnectionFactoryCallback connectionFactoryCallback) {

			// Reuses the stored connection even if it was closed, and versionService is ignored.
			if (EditorConnectionSingleton.Connection != null) {
				if (connectionFactoryCallback != null) {
					connectionFactoryCallback (EditorConnectionSingleton.Connection);
				}
				return;
			}

			iBoxDB.LocalServer.DB database = new iBoxDB.LocalServer.DB (Application.streamingAssetsPath);
			database.MinConfig ();
			database.GetConfig ().DBConfig.FileIncSize = 1;

			Connection newConnection = new Connection (database);
			EditorConnectionSingleton.Connection = newConnection;

			if (connectionFactoryCallback != null) {
				connectionFactoryCallback (newConnection);
			}
		}
	}
}
