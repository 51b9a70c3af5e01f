namespace Torrotec.Framework
{
    /// <summary>
    /// Runs the single application session.
    /// </summary>
    public interface IApplicationSessionService : ISessionServiceBase<ApplicationSession>
    {
        bool CanStartSession();

        void StartSession();

        void EndSession(SessionEndType sessionEndType = SessionEndType.Standard);
    }
}
