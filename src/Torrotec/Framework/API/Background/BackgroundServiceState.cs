namespace Torrotec.Framework.API.Background
{
    /// <summary>
    /// The stage of a background synchronisation worker.
    /// </summary>
    public enum BackgroundServiceState
    {
        Stopped,
        Starting,
        Running,
        Stopping
    }
}
