/*
 * Declares an exception that stores an HttpServerErrorCode, exposes it read-only through
 * ErrorCode, and passes the code's ToString text to the base class as the message.
 */
using System;
using System.Runtime.Serialization;

[Serializable]
public class HttpServerErrorException : Exception
{
	public HttpServerErrorException() { }
	public HttpServerErrorException(HttpServerErrorCode errorCode) : base (errorCode.ToString()) 
	{
		this.errorCode = errorCode;
	}
	public HttpServerErrorException(HttpServerErrorCode errorCode, Exception inner) : base(errorCode.ToString(), inner) 
	{
		this.errorCode = errorCode;	
	}
	protected HttpServerErrorException(
		SerializationInfo info, 
		StreamingContext context) : base(info, context) { }
	
	/// <summary>
	/// Assigned only by the constructors that take a code; the other two constructors leave it at
	/// its type's default.
	/// </summary>
	private HttpServerErrorCode errorCode;
	public HttpServerErrorCode ErrorCode
	{
		get { return errorCode; }
	}
}
