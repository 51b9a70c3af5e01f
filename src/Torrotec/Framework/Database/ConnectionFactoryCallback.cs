namespace Torrotec.Framework.Database {
	/// <summary>
	/// Receives the connection a factory made.
	/// </summary>
	public delegate void ConnectionFactoryCallback (IConnection connection);
}
