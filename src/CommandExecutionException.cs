/*
 * Signals a failed command run; ConsoleController.ParseCommand catches it from Execute and shows
 * its fixed red "Command execution failed." text instead of this message.
 */
using System;
using System.Runtime.Serialization;

[Serializable]
public class CommandExecutionException : Exception
{
    public CommandExecutionException() { }
    public CommandExecutionException(string message) : base(message) { }
    public CommandExecutionException(string message, Exception inner) : base(message, inner) { }
    protected CommandExecutionException(
      SerializationInfo info,
      StreamingContext context) : base(info, context) { }
}
