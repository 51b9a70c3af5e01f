/*
 * Stores and looks up User records in UserContext; each write method saves immediately. Update
 * with a DTO acts as an upsert keyed on the DTO's id. It lowercases the email, hashes the password
 * with BCrypt at work factor 10, then either adds a new user or overwrites the existing user's
 * fields.
 */
using BCrypt;
using Torrotec.Framework.API;
using System;
using System.Linq;
using Zenject;

namespace Torrotec.Framework
{
    /// <summary>
    /// Service to manage Users.
    /// </summary>
    public class UserService : IUserService
    {
        /// <summary>
        /// BCrypt cost: each hash performs 2^10 = 1024 key-expansion rounds, and each step up
        /// doubles the hashing time.
        /// </summary>
        private const int passwordHashFactor = 10;
        private UserContext userContext;

        [Inject]
        public UserService(UserContext userContext)
        {
            this.userContext = userContext;
        }

        public User GetById(Guid id)
        {
            return userContext.Users.Find(id);
        }

        public User GetByEmailAddress(string emailAddress)
        {
            // The address is lowercased, matching the lowercased form Update stores, so the case
            // of the input does not matter; a null argument throws.
            return userContext.Users.SelectWhere("EmailAddress == ?", emailAddress.ToLower()).FirstOrDefault();
        }

        public bool Exists(Guid id)
        {
            return userContext.Users.Find(id) != null;
        }

        public void Add(User user)
        {
            userContext.Users.Add(user);
            userContext.SaveChanges();
        }

        public void Remove(User user)
        {
            userContext.Users.Remove(user);
            userContext.SaveChanges();
        }

        public void Update(User user)
        {
            userContext.Users.Update(user);
            userContext.SaveChanges();
        }

        public void Clear()
        {
            var users = userContext.Users.SelectWhere(string.Empty);
            userContext.Users.RemoveRange(users);

            userContext.SaveChanges();
        }

        public User Update(string emailAddress, string password, UserDTO userDTO, string token)
        {
            // new Guid throws FormatException when userDTO.Id is not a valid GUID string.
            User user = GetById(new Guid(userDTO.Id));
            string emailAddressAdjusted = null;
            if (emailAddress != null)
            {
                emailAddressAdjusted = emailAddress.ToLower();
            }

            // A null password stays null, and in the existing-user branch it replaces the stored
            // hash, just as a null email replaces the stored address.
            string passwordHash = null;
            if (password != null)
            {
                passwordHash = BCryptExtensions.BCryptHash(password, passwordHashFactor);
            }

            if (user == null)
            {
                User newUser = new User
                {
                    Id = new Guid(userDTO.Id),
                    EmailAddress = emailAddressAdjusted,
                    PasswordHash = passwordHash,
                    DisplayName = userDTO.DisplayName,
                    Token = token
                };

                Add(newUser);
                user = newUser;
            }
            else
            {
                user.EmailAddress = emailAddressAdjusted;
                user.PasswordHash = passwordHash;
                user.Token = token;
                user.DisplayName = userDTO.DisplayName;

                Update(user);
            }

            return user;
        }
    }
}
