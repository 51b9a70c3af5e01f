/*
 * Builds the web player connection, which keeps the database as bytes saved through PlayerPrefsDb
 * instead of a file. Create hands PlayerPrefsDb.Load both LoadDatabase and CreateNewDatabase as
 * callbacks. LoadDatabase takes stored data as Base64 text or raw bytes and either loads it or
 * first migrates it against the shipped database. CreateNewDatabase fetches the shipped db1.box
 * and saves it. Every path ends in Load, which wraps the bytes in an in-memory DB and passes a new
 * Connection to the callback.
 */
using System;
using System.IO;
using Torrotec.Framework.Database.Migrations;
using UnityEngine;

namespace Torrotec.Framework.Database {
	public class WebPlayerConnectionFactory : MonoBehaviour, IConnectionFactory {
		private VersionService versionService = null;
		private ConnectionFactoryCallback connectionFactoryCallback = null;

		public WebPlayerConnectionFactory () {
		}

		public void Create (VersionService versionService, ConnectionFactoryCallback connectionFactoryCallback) {
			this.versionService = versionService;
			this.connectionFactoryCallback = connectionFactoryCallback;

            PlayerPrefsDb.Load(LoadDatabase, CreateNewDatabase);
		}

        internal void CreateNewDatabase() {
            string streamingPath = Path.Combine(Application.dataPath, "StreamingAssets");
            this.StartCoroutine(this.CopyAndLoad(streamingPath));
        }

        internal void LoadDatabase(string encodedData) {
            if (MigrationManager.NeedMigrate(versionService)) {
                string streamingPath = Path.Combine(Application.dataPath, "StreamingAssets");
                // Base64 text is decoded before use; malformed text throws FormatException.
                byte[] decodedData = Convert.FromBase64String(encodedData);
                this.StartCoroutine(this.MigrateAndLoad(streamingPath, decodedData));

            } else {
                byte[] decodedData = Convert.FromBase64String(encodedData);
                this.Load(decodedData);

            }
        }

        internal void LoadDatabase(byte[] persistentData) {
            if (MigrationManager.NeedMigrate(versionService)) {
                string streamingPath = Path.Combine(Application.dataPath, "StreamingAssets");
                this.StartCoroutine(this.MigrateAndLoad(streamingPath, persistentData));

            } else {
                this.Load(persistentData);

            }
        }

		System.Collections.IEnumerator MigrateAndLoad (string streamingPath, byte[] persistentData) {
			string dbPath = Path.Combine (streamingPath, "db1.box");
			// Path.Combine may insert backslashes on Windows, and WWW needs forward slashes in a
			// URL.
			dbPath = dbPath.Replace ('\\', '/');
			WWW www = new WWW (dbPath);
			yield return www;

			MigrationManager migrationManager = new MigrationManager (this.versionService);
			iBoxDB.LocalServer.DB newDB = migrationManager.MigrateUp (new iBoxDB.LocalServer.DB (persistentData), new iBoxDB.LocalServer.DB (www.bytes));
			byte[] newDbBuffer = newDB.GetBuffer ();
			// Stores the migrated bytes so they replace the saved copy, then opens the same
			// buffer.
			PlayerPrefsDb.Save (newDbBuffer);

			this.Load (newDbBuffer);
		}

		System.Collections.IEnumerator CopyAndLoad (string streamingPath) {
			string dbPath = Path.Combine (streamingPath, "db1.box");
			dbPath = dbPath.Replace ('\\', '/');
			WWW www = new WWW (dbPath);
			yield return www;

			// The shipped bytes are saved first, so the stored copy exists before the connection
			// is handed out.
			PlayerPrefsDb.Save (www.bytes);
			this.Load (www.bytes);
		}

		private void Load (byte[] decodedData) {
			iBoxDB.LocalServer.DB database = new iBoxDB.LocalServer.DB (decodedData);
			database.MinConfig ();
			database.GetConfig ().DBConfig.FileIncSize = 1;

			this.connectionFactoryCallback (new Connection (database));
		}
	}
}
