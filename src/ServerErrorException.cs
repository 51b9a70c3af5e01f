/*
 * Declares an exception type that adds nothing beyond the standard four constructors, one of them
 * protected for serialization.
 */
using System;
using System.Runtime.Serialization;

[Serializable]
public class ServerErrorException : Exception
{
	public ServerErrorException() { }
	public ServerErrorException(string message) : base(message) { }
	public ServerErrorException(string message, Exception inner) : base(message, inner) { }
	protected ServerErrorException(
		SerializationInfo info, 
		StreamingContext context) : base(info, context) { }
}
