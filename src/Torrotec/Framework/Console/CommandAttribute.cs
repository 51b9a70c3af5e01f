namespace Torrotec.Framework.Console
{
    using System;


    /// <summary>
    /// The command attribute is for marking methods as commands in command classes.
    /// </summary>
    public class CommandAttribute : Attribute
    {
        /// <summary>
        /// Copied into every Command built from the marked method. This is the text the console
        /// shows.
        /// </summary>
        private string description;

        /// <summary>
        /// Initializes a new instance of the <see cref="CommandAttribute"/> class.
        /// </summary>
        /// <param name="description">Description of the command.</param>
        public CommandAttribute (string description)
        {
            this.description = description;
        }

        /// <summary>
        /// Gets the command description.
        /// </summary>
        /// <value>The description.</value>
        public string Description { get { return description; } }
    }
}
