namespace Torrotec.Framework.Console
{
    /// <summary>
    /// Marks a class whose methods with CommandAttribute become console commands.
    /// </summary>
    public interface ICommandClass
    {
    }
}
