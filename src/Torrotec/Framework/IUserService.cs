using Torrotec.Framework.API;
using System;

namespace Torrotec.Framework
{
    /// <summary>
    /// Looks up and stores the cached users.
    /// </summary>
    public interface IUserService
    {
        User GetById(Guid id);

        User GetByEmailAddress(string emailAddress);

        bool Exists(Guid id);

        void Remove(User user);

        void Update(User user);

        void Clear();

        User Update(string emailAddress, string password, UserDTO userDTO, string token);
    }
}
