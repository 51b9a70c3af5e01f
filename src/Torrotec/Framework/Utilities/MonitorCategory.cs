namespace Torrotec.Framework.Utilities
{
    /// <summary>
    /// The size class of the screen, by its physical diagonal.
    /// </summary>
    public enum MonitorCategory
    {
        Small,
        Medium,
        Large
    }
}
