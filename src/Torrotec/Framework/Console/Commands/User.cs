/*
 * Offers console commands to look up cached users by id or email and print them as JSON, and to
 * remove one or all cached users. Removal is refused while it would affect the logged-in player.
 * The class is also named User, so the framework's User type is always written in full.
 */
using Torrotec.Framework;
namespace Torrotec.Framework.Console.Commands
{
    using UnityEngine;

    using Zenject;

    using System;

    public class User : ICommandClass
    {
        [Inject]
        IUserService userService;

        [Inject]
        IPlayerService playerService;

        [Command("Returns a user object as json.")]
        public string ById (string id)
        {
            Guid parsedId;

            // The Guid constructor throws on text that is not a valid UUID, and that failure
            // becomes a message.
            try {
                parsedId = new Guid(id);
            } catch {
                return "Supply a valid UUID id.";
            }

            Torrotec.Framework.User cachedUser = userService.GetById(parsedId);

            if (cachedUser == null) {
                return "User not found.";
            } else {
                return cachedUser.JsonSerialize(true);
            }
        }
        
        [Command("Returns a user object as json.")]
        public string ByEmail (string email)
        {
            Torrotec.Framework.User cachedUser = userService.GetByEmailAddress(email);
            
            if (cachedUser == null) {
                return "User not found.";
            } else {
                return cachedUser.JsonSerialize(true);
            }
        }
        
        [Command("Removes all cached users from the database.")]
        public string Remove ()
        {
            // Clearing the whole table is blocked whenever any player is active, not only when the
            // active player's own row would go.
            if (playerService.IsPlayerActive) {
                return "Cannot clear user table while a player is logged in.";
            }
            
            userService.Clear ();
            
            return "User removed from cache.";
        }
        
        [Command("Removes a cached user from the database.")]
        public string Remove (string id)
        {
            Guid parsedId;
            
            try {
                parsedId = new Guid(id);
            } catch {
                return "Supply a valid UUID id.";
            }
            
            Torrotec.Framework.User cachedUser = userService.GetById(parsedId);

            if (cachedUser == null) {
                return "User not found.";
            }

            // Only the logged-in user's row is protected. Any other cached user can be removed
            // while a player is active.
            if (playerService.ActivePlayer.Id == cachedUser.Id) {
                return "Cannot remove logged in user.";
            }
            
            userService.Remove (cachedUser);
            
            return "User removed from cache.";
        }
    }
}
