namespace Torrotec.Framework
{
    /// <summary>
    /// Runs the session of the mission being played.
    /// </summary>
    public interface IMissionSessionService : ISessionServiceBase<MissionSession>
    {
        void StartSession(Mission mission);

        void EndSession(SessionEndType sessionEndType = SessionEndType.Standard);
    }
}
