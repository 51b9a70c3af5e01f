namespace Torrotec.Framework
{
    /// <summary>
    /// Marks the component that reports game performance remotely.
    /// </summary>
    public interface IRemoteLogging
    {
    }
}
