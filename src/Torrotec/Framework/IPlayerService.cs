namespace Torrotec.Framework
{
	/// <summary>
	/// Holds the logged-in player and logs players in and out.
	/// </summary>
	public interface IPlayerService
	{
		event ActivePlayerChangedEventHandler ActivePlayerChanged;

		User ActivePlayer { get; }

		bool IsPlayerActive { get; }

		bool CanLogout { get; }

		void Login(User player, AuthenticationType authenticationType);

		void Logout(SessionEndType sessionEndType);
	}
}
