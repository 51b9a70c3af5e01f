/*
 * Wraps one attribute-marked method of a registered command class so that the console can describe
 * and run it. Category comes from the instance's type name and Name from the method name, and
 * together they make FullName. Execute converts loose arguments to the method's parameter types
 * before invoking it by reflection.
 */
namespace Torrotec.Framework.Console
{
    using System;
    using System.Reflection;
    using System.Collections.Generic;
    using UnityEngine;

    public class Command : ICommand
    {
        private ICommandClass commandClass;
        private MethodInfo methodInfo;
        private string description;

        public Command (ICommandClass commandClass, MethodInfo methodInfo, string description)
        {
            this.description = description;
            this.commandClass = commandClass;
            this.methodInfo = methodInfo;
        }

        /// <summary>
        /// The registered instance the method runs on.
        /// </summary>
        public ICommandClass CommandClass { get { return commandClass; } }

        /// <summary>
        /// This derives from the command class name.
        /// </summary>
        /// <value>The category.</value>
        public string Category { get { return commandClass.GetType ().Name; } }

        /// <summary>
        /// The method name.
        /// </summary>
        /// <value>The name.</value>
        public string Name { get { return methodInfo.Name; } }

        /// <summary>
        /// Same text that CommandService.FindCommand builds from Category and Name when it looks up
        /// a command.
        /// </summary>
        public string FullName { get { return Category + "." + Name; } }

        /// <summary>
        /// Gets an array of the parameters of the method.
        /// </summary>
        /// <value>The paramaters.</value>
        public ParameterInfo[] Parameters { get { return methodInfo.GetParameters (); } }

        /// <summary>
        /// Gets the command description.
        /// </summary>
        /// <value>The description.</value>
        public string Description { get { return description; } }

        /// <summary>
        /// The argument count must equal the parameter count exactly, so default parameter values
        /// are never filled in.
        /// </summary>
        public object Execute (params object [] parameters)
        {
            List<object> objectsToInvoke = new List<object> ();
            ParameterInfo [] parameterInfos = methodInfo.GetParameters ();

            if (parameterInfos.Length != parameters.Length) {
                throw new ParameterCountException ("Command: " + ToString ());
            } else {
                // Each argument is converted with Convert.ChangeType, so a string "2" becomes the
                // int 2 for an int parameter. Any failed conversion, including null for a value
                // type, ends in ParameterTypeException.
                for (int i = 0; i < parameterInfos.Length; i++) {
                    try {
                        objectsToInvoke.Add (Convert.ChangeType (parameters [i], parameterInfos [i].ParameterType));
                    } catch {
                        throw new ParameterTypeException (this, parameterInfos [i].Name, parameterInfos [i].ParameterType);
                    }
                }

                try {
                    return methodInfo.Invoke (commandClass, objectsToInvoke.ToArray ());
                } catch (TargetInvocationException e) {
                    Debug.LogException (e.InnerException);
                    throw new CommandExecutionException ("Command Failed to Execute: " + FullName);
                }
            }
        }

        /// <summary>
        /// Returns the full command
        /// </summary>
        /// <returns>The string.</returns>
        public override string ToString ()
        {
            // Example for DebugLevel(int level) on Global: the loop gives "Global.DebugLevel
            // {Int32 level} {", and cutting the last two characters gives "Global.DebugLevel
            // {Int32 level}". With no parameters, "Global.Version {" becomes "Global.Version".
            string s = Category + "." + Name + " {";

            foreach (ParameterInfo p in Parameters) {
                s += p.ParameterType.Name + " " + p.Name + "} {";
            }

            s = s.Substring (0, s.Length - 2);

            return s;
        }
    }
}
