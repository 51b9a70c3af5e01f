namespace Torrotec.Framework
{
    /// <summary>
    /// The outcome of a mission or objective; Success is Completed under the name ScoreService reads.
    /// </summary>
    public enum MissionResult
    {
        Unknown = 0,
        Aborted,
        Completed,
        Failed,
        Success = Completed
    }
}
