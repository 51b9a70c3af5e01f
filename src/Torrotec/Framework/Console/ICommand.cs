namespace Torrotec.Framework.Console
{
    using System.Reflection;

    /// <summary>
    /// A console command that can be listed and executed.
    /// </summary>
    public interface ICommand
    {
        string Category { get; }

        string Name { get; }

        string FullName { get; }

        ParameterInfo[] Parameters { get; }

        string Description { get; }

        object Execute (params object [] parameters);
    }
}
