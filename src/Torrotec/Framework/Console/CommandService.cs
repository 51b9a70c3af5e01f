namespace Torrotec.Framework.Console
{
    using System.Collections.Generic;
    using System.Reflection;
    using System.Linq;

    using UnityEngine;

    /// <summary>
    /// Registry of console commands. It holds one Command per public method marked with
    /// CommandAttribute on each registered instance.
    /// </summary>
    public class CommandService
    {
        List<ICommandClass> registeredClasses = new List<ICommandClass> ();
        List<ICommand> commands = new List<ICommand> ();

        /// <summary>
        /// Type names of the registered instances, which are also the command categories.
        /// </summary>
        public IEnumerable<string> GetClassNames { get { return registeredClasses.Select (r => r.GetType ().Name); } }

        public IEnumerable<ICommand> Commands { get { return commands; } }

        /// <summary>
        /// Adds an instance of a command class to the collection. Throws a CommandClass exception if given object is already present. 
        /// </summary>
        /// <param name="commandClass">Command class instance.</param>
        public void AddCommandClass (ICommandClass commandClass)
        {
            // The duplicate check uses Equals, so two separate instances of one class can both
            // register. Their commands then share full names.
            if (registeredClasses.Contains (commandClass)) {
                throw new CommandClassException ("Command class already in collection.");
            }

            registeredClasses.Add (commandClass);
            FetchAssociatedCommands (commandClass);
        }

        /// <summary>
        /// Removes a registered command class instance from the collection. Throws a command class exception if not present. 
        /// </summary>
        /// <param name="commandClass">Command class instance.</param>
        public void RemoveCommandClass (ICommandClass commandClass)
        {
            if (!registeredClasses.Contains (commandClass)) {
                throw new CommandClassException ("Command class not in collection.");
            }

            // Commands are dropped before the instance leaves the list.
            RemoveAssociatedCommands (commandClass);
            registeredClasses.Remove (commandClass);
        }

        /// <summary>
        /// Finds one or more commands from the full command name.
        /// </summary>
        /// <returns>List of commands, count 0 if no commands found.</returns>
        /// <param name="fullCommandName">Full command name. Category + command name i.e. my.helloWorld</param>
        public IEnumerable<ICommand> FindCommand (string fullCommandName)
        {
            // Overloads share a full name, so this can yield several commands. For example,
            // "Session.Score" returns both the getter and the setter. They differ only in
            // parameter count. The query runs again each time the result is enumerated.
            return commands.Where (c => c.Category + "." + c.Name == fullCommandName);
        }

        /// <summary>
        /// Finds one or more commands matching a category name.
        /// </summary>
        /// <returns>List of commands, count 0 if no commands found for given category.</returns>
        /// <param name="category">Category i.e. my.</param>
        public IEnumerable<ICommand> CommandsInCategory (string category)
        {
            return commands.Where (c => c.Category == category);
        }

        /// <summary>
        /// Finds associated commands from command class instance by inspecting methods with the <see cref="CommandAttribute"/> attribute.
        /// </summary>
        /// <param name="commandClass">Command class instance.</param>
        private void FetchAssociatedCommands (ICommandClass commandClass)
        {
            // Covers public instance and static methods, inherited ones included. For a static
            // method, Invoke ignores the instance.
            MethodInfo[] methodInfos = commandClass.GetType().GetMethods (BindingFlags.Public | BindingFlags.Static | BindingFlags.Instance);

            foreach (MethodInfo methodInfo in methodInfos) {
                // inherit is false, so the attribute must sit on the method as declared in the
                // scanned type.
                object[] attributes = methodInfo.GetCustomAttributes (typeof(CommandAttribute), false);

                if (attributes.Length > 0) {
                    CommandAttribute commandAttribute = attributes [0] as CommandAttribute;
                    commands.Add (new Command (commandClass, methodInfo, commandAttribute.Description));
                }
            }
        }

        /// <summary>
        /// Removes the associated commands to the provided command class.
        /// </summary>
        /// <param name="commandClass">Command class.</param>
        private void RemoveAssociatedCommands (ICommandClass commandClass)
        {
            // Repeats the registration scan so there is one removal per marked method.
            MethodInfo[] methodInfos = commandClass.GetType().GetMethods (BindingFlags.Public | BindingFlags.Static | BindingFlags.Instance);

            foreach (MethodInfo methodInfo in methodInfos) {
                object[] attributes = methodInfo.GetCustomAttributes (typeof(CommandAttribute), false);

                if (attributes.Length > 0) {
                    // Matches this instance's commands by full name and removes the first match on
                    // each pass. Overloads get one pass each, so all of them are removed. When
                    // nothing matches, Remove receives null and nothing changes.
                    commands.Remove (commands.Find ((ICommand c) => {
                        return ((Command) c).CommandClass == commandClass && c.FullName == commandClass.GetType ().Name + "." + methodInfo.Name;
                    }));
                }
            }
        }
    }
}
