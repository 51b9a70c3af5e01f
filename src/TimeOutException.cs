/*
 * Declares an exception type with only the standard message, inner-exception and serialization
 * constructors.
 */
using System;
using System.Runtime.Serialization;

[Serializable]
public class TimeOutException : Exception
{
	public TimeOutException() { }
	public TimeOutException(string message) : base(message) { }
	public TimeOutException(string message, Exception inner) : base(message, inner) { }
	protected TimeOutException(
		SerializationInfo info, 
		StreamingContext context) : base(info, context) { }
}
