/*
 * Owns an iBoxDB DB and the single AutoBox opened from it. The isOpened flag makes repeated Open
 * or Close calls do nothing. Box stays null until Open runs. Close drops the box and disposes the
 * database.
 */
using Torrotec.Framework.Database;

using iBoxDB.LocalServer;
using iBoxDB.LocalServer.DatabaseConfig;

using Zenject;

namespace Torrotec.Framework.Database {
	public class Connection : IConnection {
		private DB database = null;
		private AutoBox box = null;

		private bool isOpened = false;

		[Inject]
		public Connection (DB database) {
			this.database = database;
		}

		public Config Config {
			get {
				return this.database.GetConfig ();
			}
		}

		public AutoBox Box {
			get {
				return box;
			}
		}

		public bool IsOpened {
			get {
				return this.isOpened;
			}
		}

		public void Open () {
			if (this.isOpened) {
				return;
			}
			// Open(0) both opens the database and yields the library AutoBox that the wrapper
			// forwards to.
			this.box = new AutoBox (this.database, this.database.Open (0));

			this.isOpened = true;
		}

		public void Close () {
			if (!this.isOpened) {
				return;
			}
			if (this.database == null) {
				return;
			}
			if (this.box == null) {
				return;
			}
			this.box = null;
			this.database.Dispose ();

			this.isOpened = false;
		}
	}
}
