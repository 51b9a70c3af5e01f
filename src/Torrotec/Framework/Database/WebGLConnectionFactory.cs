/*
 * Builds the WebGL connection. The database lives in a folder under the persistent data path named
 * after the bundle identifier. As on Android, it copies, migrates or loads, fetching the shipped
 * db1.box with WWW in a coroutine. After each write it calls the Emscripten FS.syncfs through
 * JavaScript, with false meaning in-memory files are pushed to browser storage.
 */
using System.IO;
using Torrotec.Framework.Database.Migrations;
using Torrotec.Framework.Utilities;
using UnityEngine;

namespace Torrotec.Framework.Database {
	public class WebGLConnectionFactory : MonoBehaviour, IConnectionFactory {
		private const string fileName = "db1.box";
		private VersionService versionService = null;
		private ConnectionFactoryCallback connectionFactoryCallback = null;

		public WebGLConnectionFactory () {
		}

		public void Create (VersionService versionService, ConnectionFactoryCallback connectionFactoryCallback) {
			this.versionService = versionService;
			this.connectionFactoryCallback = connectionFactoryCallback;

			// Dots become underscores, so an identifier "com.studio.game" gives the folder
			// "com_studio_game".
			string persistentPath = Path.Combine (Application.persistentDataPath, CurrentBundleVersion.bundleIdentifier.Replace ('.', '_'));
			string streamingPath = Application.streamingAssetsPath;

			// Checks for the file inside the folder, but the DB constructors below take the folder
			// itself.
			if (!File.Exists (Path.Combine (persistentPath, fileName))) {
				this.StartCoroutine (this.CopyAndLoad (persistentPath, streamingPath));

			} else if (MigrationManager.NeedMigrate (versionService)) {
				this.StartCoroutine (this.MigrateAndLoad (persistentPath, streamingPath));

			} else {
				this.Load (persistentPath);

			}
		}

		System.Collections.IEnumerator MigrateAndLoad (string persistentPath, string streamingPath) {
			WWW www = new WWW (Path.Combine (streamingPath, fileName));
			yield return www;

			// Opens the existing database from the folder, the same way Load does.
			iBoxDB.LocalServer.DB oldDb = new iBoxDB.LocalServer.DB (1, persistentPath);

			MigrationManager migrationManager = new MigrationManager (this.versionService);
			iBoxDB.LocalServer.DB newDB = migrationManager.MigrateUp (oldDb, new iBoxDB.LocalServer.DB (www.bytes));

			IO.WriteAllBytes (Path.Combine (persistentPath, fileName), newDB.GetBuffer ());
			Application.ExternalEval ("FS.syncfs(false, function (err) {});");
			this.Load (persistentPath);
		}

		System.Collections.IEnumerator CopyAndLoad (string persistentPath, string streamingPath) {
			WWW www = new WWW (Path.Combine (streamingPath, fileName));
			yield return www;
			Utilities.IO.WriteAllBytes (Path.Combine (persistentPath, fileName), www.bytes);
			Application.ExternalEval ("FS.syncfs(false, function (err) {});");
			this.Load (persistentPath);
		}

		private void Load (string persistentPath) {
			iBoxDB.LocalServer.DB database = new iBoxDB.LocalServer.DB (1, persistentPath);
			database.MinConfig ();
			database.GetConfig ().DBConfig.FileIncSize = 1;

			this.connectionFactoryCallback (new Connection (database));

		}
	}
}
