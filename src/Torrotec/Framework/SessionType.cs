namespace Torrotec.Framework
{
    /// <summary>
    /// The session level that save data belongs to.
    /// </summary>
    public enum SessionType
    {
        ApplicationSession,
        PlayerSession,
        MissionSession,
        ObjectiveSession
    }
}
