namespace Torrotec.Framework
{
    /// <summary>
    /// How a session ended; None while it is still open. Stored as an int.
    /// </summary>
    public enum SessionEndType
    {
        None = 0,
        Standard,
        StandardOnMinimise,
        StandardOnQuit,
        Abnormal
    }
}
