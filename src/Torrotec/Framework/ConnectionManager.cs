/*
 * Ties an injected IConnection to a Unity object's lifetime. Zenject calls SetConnection through
 * method injection, and OnDestroy closes that connection, so injection must have run first.
 */
using Torrotec.Framework.Database;
using UnityEngine;
using Zenject;

namespace Torrotec.Framework {
	public class ConnectionManager : MonoBehaviour {
		private IConnection connection = null;

		[Inject]
		public void SetConnection (IConnection connection) {
			this.connection = connection;
		}

		public void OnDestroy () {
			this.connection.Close ();
		}
	}
}
