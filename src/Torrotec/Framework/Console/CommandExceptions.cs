/*
 * Declares the exception types raised by the console command code. CommandRegistryException and
 * CommandClassException derive from CommandException. CommandNotFoundException,
 * ParameterCountException and ParameterTypeException derive from CommandExecutionException, which
 * derives from Exception directly, so catching CommandException does not catch a failed execution.
 */
namespace Torrotec.Framework.Console
{
    using System;

    public class CommandException : Exception
    {
        public CommandException (string message) : base (message)
        {
        }
    }

    public class CommandRegistryException : CommandException
    {
        public CommandRegistryException (string message) : base (message)
        {

        }
    }

    /// <summary>
    /// CommandService throws this on a duplicate add or on removing a class that was never added.
    /// </summary>
    public class CommandClassException : CommandException
    {
        public CommandClassException (string message) : base (message)
        {
        }
    }

    public class CommandNotFoundException : CommandExecutionException
    {
        public CommandNotFoundException (string message) : base (message)
        {
        }
    }

    public class CommandExecutionException : Exception
    {
        public CommandExecutionException (string message) : base (message)
        {
        }
    }

    /// <summary>
    /// Thrown by Command.Execute when the argument count differs from the method's parameter count.
    /// </summary>
    public class ParameterCountException : CommandExecutionException
    {
        public ParameterCountException (string message) : base (message)
        {
        }
    }

    public class ParameterTypeException : CommandExecutionException
    {
        public ParameterTypeException (ICommand command, string parameterName, Type parameterType) : base ("")
        {
        }
    }
}
