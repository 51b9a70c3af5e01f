using System;

namespace Torrotec.Framework
{
	/// <summary>
	/// Runs the session of the logged-in player.
	/// </summary>
	public interface IPlayerSessionService : ISessionServiceBase<PlayerSession>
	{
		void SetCurrentGroupOnSession(Guid userGroup);

		void StartSession(User player, AuthenticationType authenticationType);

		void EndSession(SessionEndType sessionEndType = SessionEndType.Standard);
	}
}
