/*
 * Declares an exception type with the usual parameterless, message, message-with-inner and
 * serialization constructors and no other members.
 */
using System;
using System.Runtime.Serialization;

[Serializable]
public class NoConnectivityException : Exception
{
	public NoConnectivityException() { }
	public NoConnectivityException(string message) : base(message) { }
	public NoConnectivityException(string message, Exception inner) : base(message, inner) { }
	protected NoConnectivityException(
		SerializationInfo info, 
		StreamingContext context) : base(info, context) { }
}
