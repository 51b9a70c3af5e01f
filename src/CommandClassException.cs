/*
 * Exception for command-class errors, with the usual message, inner-exception and serialization
 * constructors so it can be serialized like the base Exception.
 */
using System;
using System.Runtime.Serialization;

[Serializable]
public class CommandClassException : Exception
{
    public CommandClassException() { }
    public CommandClassException(string message) : base(message) { }
    public CommandClassException(string message, Exception inner) : base(message, inner) { }
    protected CommandClassException(
      SerializationInfo info,
      StreamingContext context) : base(info, context) { }
}
