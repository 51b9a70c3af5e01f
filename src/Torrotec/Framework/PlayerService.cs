/*
 * Tracks which user is logged in and ties that user to a player session. Login refuses while
 * someone is active, starts the session through the player session service, then stores the user
 * and raises ActivePlayerChanged with the old and new user. Logout clears the user, ends the
 * session and raises the event with a null replacement. CanLogout is false when no session exists
 * or when the session was opened with a web token.
 */
using System;
using UnityEngine;
using JsonApi;
using RSG;
using UnityEngine.Assertions;
using Zenject;

namespace Torrotec.Framework
{
	public delegate void ActivePlayerChangedEventHandler(User old, User replacement);

	public class PlayerService : IPlayerService
	{
		private IPlayerSessionService playerSessionService;
		
		private User activePlayer;
		
		[Inject]
		public PlayerService(IPlayerSessionService playerSessionService)
		{
			this.playerSessionService = playerSessionService;
		}

		public event ActivePlayerChangedEventHandler ActivePlayerChanged;

		public User ActivePlayer
		{
			get
			{
				return activePlayer;
			}
		}

		public bool IsPlayerActive
        {
            get
            {
				return activePlayer != null;
			}
        }

		public bool CanLogout
		{
			get
			{
				if (playerSessionService.ActiveSession == null || playerSessionService.ActiveSession.GetAuthenticationType() == AuthenticationType.WebToken)
				{
					return false;
				}

				return true;
			}
		}

		public void Login(User player, AuthenticationType authenticationType)
		{
			if (IsPlayerActive)
			{
				throw new Exception("Cannot login user: another user is already logged in");
			}

			User oldPlayer = activePlayer;

			// The session starts before activePlayer is set, so if StartSession throws, no one is
			// marked active.
			playerSessionService.StartSession(player, authenticationType);

			activePlayer = player;

			if (ActivePlayerChanged != null)
			{
				ActivePlayerChanged(oldPlayer, player);
			}
		}

		public void Logout(SessionEndType sessionEndType)
		{
			if (!IsPlayerActive)
			{
				throw new Exception("Cannot login user: another user is already logged in");
			}

			User oldPlayer = activePlayer;

			activePlayer = null;

			playerSessionService.EndSession(sessionEndType);

			if (ActivePlayerChanged != null)
			{
				// Subscribers receive the user who left and a null replacement.
				ActivePlayerChanged(oldPlayer, null);
			}
		}
	}
}
