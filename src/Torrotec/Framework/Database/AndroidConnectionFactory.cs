/*
 * Builds an iBoxDB connection on Android from a database file under the persistent data path,
 * seeded from the copy shipped in streaming assets. Create picks one of three paths: it copies
 * when no persistent file exists, migrates when MigrationManager.NeedMigrate says so, and
 * otherwise loads directly. The first two read the shipped file through WWW inside a coroutine,
 * because Android streaming assets are packed in the application archive rather than stored as
 * plain files. Every path ends in Load, which passes a new Connection to the stored callback.
 */
using System.IO;
using Torrotec.Framework.Database.Migrations;
using Torrotec.Framework.Utilities;
using UnityEngine;

namespace Torrotec.Framework.Database {
	public class AndroidConnectionFactory : MonoBehaviour, IConnectionFactory {
		private VersionService versionService = null;
		private ConnectionFactoryCallback connectionFactoryCallback = null;

		public void Create (VersionService versionService, ConnectionFactoryCallback connectionFactoryCallback) {
			// Kept in fields because the coroutines finish after Create has returned.
			this.versionService = versionService;
			this.connectionFactoryCallback = connectionFactoryCallback;

			string persistentPath = Path.Combine (Application.persistentDataPath, "db1.box");
			string streamingPath = Path.Combine (Application.streamingAssetsPath, "db1.box");

			if (!File.Exists (persistentPath)) {
				this.StartCoroutine (this.CopyAndLoad (persistentPath, streamingPath));

			} else if (MigrationManager.NeedMigrate (versionService)) {
				this.StartCoroutine (this.MigrateAndLoad (persistentPath, streamingPath));

			} else {
				this.Load ();

			}
		}

		System.Collections.IEnumerator MigrateAndLoad (string persistentPath, string streamingPath) {
			WWW www = new WWW (streamingPath);
			yield return www;

			MigrationManager migrationManager = new MigrationManager (this.versionService);
			// The existing persistent database and the freshly shipped one are passed to
			// MigrateUp. The result's buffer overwrites the persistent file, and Load reopens it
			// from disk.
			iBoxDB.LocalServer.DB newDB = migrationManager.MigrateUp (new iBoxDB.LocalServer.DB (Application.persistentDataPath), new iBoxDB.LocalServer.DB (www.bytes));

			IO.WriteAllBytes (persistentPath, newDB.GetBuffer ());

			this.Load ();
		}

		System.Collections.IEnumerator CopyAndLoad (string persistentPath, string streamingPath) {
			WWW www = new WWW (streamingPath);
			yield return www;
			Utilities.IO.WriteAllBytes (persistentPath, www.bytes);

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
