/*
 * Synchronous counterpart for platforms where streaming assets are plain files. Create chooses to
 * copy, migrate or load the persistent db1.box the same way the Android factory does, but it uses
 * IO helpers in place of WWW coroutines. Every path therefore invokes the callback before Create
 * returns.
 */
using System.IO;
using Torrotec.Framework.Database.Migrations;
using Torrotec.Framework.Utilities;
using UnityEngine;

namespace Torrotec.Framework.Database {
	public class DefaultConnectionFactory : IConnectionFactory {
		private VersionService versionService = null;
		private ConnectionFactoryCallback connectionFactoryCallback = null;

		public DefaultConnectionFactory () {
		}

		public void Create (VersionService versionService, ConnectionFactoryCallback connectionFactoryCallback) {
			this.versionService = versionService;
			this.connectionFactoryCallback = connectionFactoryCallback;
			string persistentPath = Path.Combine (Application.persistentDataPath, "db1.box");
			string streamingPath = Path.Combine (Application.streamingAssetsPath, "db1.box");


			if (!File.Exists (persistentPath)) {
				this.CopyAndLoad (persistentPath, streamingPath);

			} else if (MigrationManager.NeedMigrate (versionService)) {
				this.MigrateAndLoad (persistentPath, streamingPath);

			} else {
				this.Load ();
			}
		}

		private void MigrateAndLoad (string persistentPath, string streamingPath) {
			// Read directly from disk; no coroutine is needed here.
			byte[] data = IO.ReadAllBytes (streamingPath);

			MigrationManager migrationManager = new MigrationManager (this.versionService);
			// MigrateUp gets the existing persistent database and the shipped one built from its
			// bytes. The result overwrites the persistent file before Load reopens it.
			iBoxDB.LocalServer.DB newDB = migrationManager.MigrateUp (new iBoxDB.LocalServer.DB (Application.persistentDataPath), new iBoxDB.LocalServer.DB (data));

			IO.WriteAllBytes (persistentPath, newDB.GetBuffer ());
			this.Load ();
		}

		private void CopyAndLoad (string persistentPath, string streamingPath) {
			IO.CopyFile (streamingPath, persistentPath);
			this.Load ();
		}

		private void Load () {
			iBoxDB.LocalServer.DB database = new iBoxDB.LocalServer.DB (Application.persistentDataPath);
			database.MinConfig ();
			database.GetConfig ().DBConfig.FileIncSize = 1;

			this.connectionFactoryCallback (new Connection (database));
		}
	}
}
