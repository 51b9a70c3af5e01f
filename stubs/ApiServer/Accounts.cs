// Stand-in for the game's server: the accounts file (organisations, groups, users and games) it checks requests against.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace ApiServer
{
    public class Accounts
    {
        public List<Organisation> Organisations { get; set; } = new List<Organisation>();
        public List<Group> Groups { get; set; } = new List<Group>();
        public List<User> Users { get; set; } = new List<User>();
        public List<Game> Games { get; set; } = new List<Game>();

        public static Accounts Load(string path)
        {
            var options = new JsonSerializerOptions { PropertyNameCaseInsensitive = true };
            return JsonSerializer.Deserialize<Accounts>(File.ReadAllText(path), options);
        }

        /// <summary>
        /// E-mail addresses match without regard to case; passwords match exactly.
        /// </summary>
        public User FindUser(string emailAddress, string password)
        {
            return Users.FirstOrDefault(u => string.Equals(u.EmailAddress, emailAddress, StringComparison.OrdinalIgnoreCase)
                && u.Password == password);
        }

        public class Organisation
        {
            public string Id { get; set; }
            public string DisplayName { get; set; }
        }

        public class Group
        {
            public string Id { get; set; }
            public string DisplayName { get; set; }
            public string Organisation { get; set; }
        }

        public class User
        {
            public string Id { get; set; }
            public string EmailAddress { get; set; }
            public string Password { get; set; }
            public string DisplayName { get; set; }
            public List<string> Groups { get; set; } = new List<string>();
        }

        public class Game
        {
            public string Id { get; set; }
            public string DisplayName { get; set; }
            public List<string> Organisations { get; set; } = new List<string>();
        }
    }
}
