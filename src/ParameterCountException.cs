/*
 * Signals a wrong argument count; ConsoleController.ParseCommand catches it from Execute and shows
 * its fixed red parameter-count message instead of this one.
 */
using System;
using System.Runtime.Serialization;

[Serializable]
public class ParameterCountException : Exception
{
    public ParameterCountException() { }
    public ParameterCountException(string message) : base(message) { }
    public ParameterCountException(string message, Exception inner) : base(message, inner) { }
    protected ParameterCountException(
      SerializationInfo info,
      StreamingContext context) : base(info, context) { }
}
