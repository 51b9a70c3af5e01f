/*
 * Declares an exception type with only the standard parameterless, message, message-with-inner and
 * serialization constructors, and no members of its own.
 */
using System;
using System.Runtime.Serialization;

[Serializable]
public class ApiFormatException : Exception
{
	public ApiFormatException() { }
	public ApiFormatException(string message) : base(message) { }
	public ApiFormatException(string message, Exception inner) : base(message, inner) { }
	protected ApiFormatException(
		SerializationInfo info, 
		StreamingContext context) : base(info, context) { }
}
