/*
 * Declares an exception that carries a list of Error objects and includes them in its Message
 * text.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using JsonApi;

[Serializable]
public class RequestErrorException : Exception
{	
	public RequestErrorException(List<Error> errors)
	{
		this.errors = errors;
	}

	public RequestErrorException(List<Error> errors, string message) : base(message) 
	{
		this.errors = errors;
	}
	
	public RequestErrorException(List<Error> errors, string message, Exception inner) : base(message, inner) 
	{
		this.errors = errors;
	}
	
	protected RequestErrorException(
		List<Error> errors,
		SerializationInfo info, 
		StreamingContext context) : base(info, context) 
	{
		this.errors = errors;
	}
	
	private List<Error> errors;
	public List<Error> Errors 
	{  
		get
		{
			return errors;
		}
	}
	
	/// <summary>
	/// Builds the text again on each read: the type name, the base message, one line per error from
	/// Error.ToString, then the stack trace. The stack trace is null before the exception is
	/// thrown, and concatenating null adds nothing. A null errors list skips the middle lines.
	/// </summary>
	public override string Message 
	{
		get
		{
			string outMessage = this.GetType().Name + "\n" + base.Message + "\n";

			if (errors != null)
			{
				foreach (Error error in errors)
				{
					outMessage = outMessage + error.ToString() + "\n";
				}
			}

			outMessage = outMessage + base.StackTrace;
			return outMessage;
		}
	}
}
