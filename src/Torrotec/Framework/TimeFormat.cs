namespace Torrotec.Framework
{
    /// <summary>
    /// Whether a time is given in UTC or in the device's local time.
    /// </summary>
    public enum TimeFormat
    {
        UTC,
        Local
    }
}
