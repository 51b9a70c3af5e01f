/*
 * Declares an exception type that adds nothing to Exception beyond the usual four constructors,
 * including the protected serialization one.
 */
using System;
using System.Runtime.Serialization;

[Serializable]
public class HttpErrorException : Exception
{
	public HttpErrorException() { }
	public HttpErrorException(string message) : base(message) { }
	public HttpErrorException(string message, Exception inner) : base(message, inner) { }
	protected HttpErrorException(
		SerializationInfo info, 
		StreamingContext context) : base(info, context) { }
}
