/*
 * Declares an exception that stores an HttpClientErrorCode, exposes it read-only through
 * ErrorCode, and uses the code's ToString text as the exception message.
 */
using System;
using System.Runtime.Serialization;

[Serializable]
public class HttpClientErrorException : Exception
{
	public HttpClientErrorException() {}
	public HttpClientErrorException(HttpClientErrorCode errorCode) : base (errorCode.ToString()) 
	{
		this.errorCode = errorCode;
	}
	public HttpClientErrorException(HttpClientErrorCode errorCode, Exception inner) : base(errorCode.ToString(), inner) 
	{
		this.errorCode = errorCode;	
	}
	protected HttpClientErrorException(
		SerializationInfo info, 
		StreamingContext context) : base(info, context) { }
	
	/// <summary>
	/// Set only by the two constructors that take a code; the parameterless and serialization
	/// constructors leave it at its type's default value.
	/// </summary>
	private HttpClientErrorCode errorCode;
	public HttpClientErrorCode ErrorCode
	{
		get { return errorCode; }
	}
}
