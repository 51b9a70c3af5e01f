/*
 * Signals that a console argument did not match the type a command expects;
 * ConsoleController.ParseCommand turns it into its red type-mismatch message.
 */
using Torrotec.Framework.Console;
using System;
using System.Runtime.Serialization;

[Serializable]
public class ParameterTypeException : Exception
{
    public ParameterTypeException() { }
    public ParameterTypeException(string message) : base(message) { }
    public ParameterTypeException(string message, Exception inner) : base(message, inner) { }
    /// <summary>
    /// Records the command, the parameter and the expected type for code that inspects them; this
    /// constructor always uses the fixed message text.
    /// </summary>
    public ParameterTypeException(Command command, string parameter, Type expectedType)
        : base("Parameter Type Exception")
    {
        this.Command = command;
        this.Parameter = parameter;
        this.ParameterType = expectedType;
    }
    protected ParameterTypeException(
      SerializationInfo info,
      StreamingContext context) : base(info, context) { }

    public Command Command { get; private set; }
    public Type ParameterType { get; private set; }
    public string Parameter { get; private set; }
}
