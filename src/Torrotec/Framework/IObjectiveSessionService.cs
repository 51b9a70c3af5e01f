namespace Torrotec.Framework
{
	/// <summary>
	/// Runs the session of the objective being played.
	/// </summary>
	public interface IObjectiveSessionService : ISessionServiceBase<ObjectiveSession>
	{
		void StartSession(Objective objective);

		void EndSession(SessionEndType sessionEndType = SessionEndType.Standard);
	}
}
