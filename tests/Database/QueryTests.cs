using System;
using System.Collections.Generic;
using System.Linq;
using iBoxDB.LocalServer;
using Torrotec.Framework;
using Torrotec.Framework.Database;
using Xunit;

namespace Game.Tests.Database
{
    // Each query string the src code hands to DbSet.SelectWhere, run against a few rows the contexts saved.
    public class QueryTests
    {
        private static readonly Guid M1 = new Guid("40000000-0000-0000-0000-000000000001"), M2 = new Guid("40000000-0000-0000-0000-000000000002"),
            G1 = new Guid("80000000-0000-0000-0000-000000000001"), G2 = new Guid("80000000-0000-0000-0000-000000000002"),
            U1 = new Guid("90000000-0000-0000-0000-000000000001"), U2 = new Guid("90000000-0000-0000-0000-000000000002");
        private static readonly DateTime T = new DateTime(2024, 5, 1, 10, 0, 0, DateTimeKind.Utc);

        private readonly Dictionary<Guid, string> names = new Dictionary<Guid, string>();
        private readonly List<DocumentContext> contexts = new List<DocumentContext>();

        public static IEnumerable<object[]> Queries => new[]
        {
            new object[] { typeof(Mission), "ORDER BY Number", new object[0], "m2 m1 m3" },
            new object[] { typeof(Mission), "WHERE Enabled == ? ORDER BY Number", new object[] { true }, "m2 m1" },
            new object[] { typeof(Mission), "WHERE Number == ?", new object[] { 3 }, "m3" },
            new object[] { typeof(Mission), "WHERE Name == ?", new object[] { "TapGame.A.1" }, "m1" },
            new object[] { typeof(Localisation), " ORDER BY Identifier", new object[0], "de en nl" },
            new object[] { typeof(Localisation), "WHERE Identifier == ?", new object[] { "nl" }, "nl" },
            new object[] { typeof(Localisation), "WHERE IsDefault = ?", new object[] { true }, "en" },
            new object[] { typeof(LocalisationKey), " ORDER BY Key", new object[0], "A B C" },
            new object[] { typeof(MissionSession), "WHERE MissionId == ? && Result == ?", new object[] { M1, MissionResult.Success }, "s1" },
            new object[] { typeof(MissionSession), "WHERE MissionId == ?", new object[] { M1 }, "s1 s2" },
            new object[] { typeof(MissionSession), "WHERE SynchronisedAt == null || ModifiedAt > SynchronisedAt", new object[0], "s1 s3" },
            new object[] { typeof(MissionSession), "WHERE SessionEndType == ?", new object[] { SessionEndType.Standard }, "s1 s3" },
            new object[] { typeof(MissionSession), "WHERE SessionEndType == ?", new object[] { (int)SessionEndType.None }, "s2" },
            new object[] { typeof(PlayerSession), "WHERE (SynchronisedAt == null || ModifiedAt > SynchronisedAt) & PlayerGroupId != ?", new object[] { Guid.Empty }, "p2 p4" },
            new object[] { typeof(PlayerSession), "WHERE PlayerGroupId == ?", new object[] { Guid.Empty }, "p1" },
            new object[] { typeof(GroupSubscription), " WHERE GroupId == ? & UserId == ?", new object[] { G1, U1 }, "g1" },
            new object[] { typeof(GroupSubscription), " WHERE GroupId = ? AND UserId = ?", new object[] { G1, U2 }, "g3" },
            new object[] { typeof(GroupSubscription), " WHERE UserId = ?", new object[] { U1 }, "g1 g2" },
            new object[] { typeof(User), "EmailAddress == ?", new object[] { "ben@example.com" }, "u2" },
            new object[] { typeof(User), string.Empty, new object[0], "u1 u2" }
        };

        [Theory]
        [MemberData(nameof(Queries))]
        public void QueryReturnsTheMatchingRows(Type type, string query, object[] arguments, string expected)
        {
            Seed();
            DocumentContext owner = contexts.First(c => c.GetType().GetProperties().Any(p => p.PropertyType == typeof(DbSet<>).MakeGenericType(type)));
            IEnumerable<string> found = owner.Set(type).SelectWhere(query, arguments).Cast<object>().Select(row => names[(Guid)type.GetProperty("Id").GetValue(row)]);
            Assert.Equal(expected, string.Join(" ", query.Contains("ORDER") ? found : found.OrderBy(name => name)));
        }

        private void Seed()
        {
            var connection = new Connection(new DB(new byte[0]));
            var missions = new MissionContext(connection);
            var localisation = new LocalisationContext(connection);
            var sessions = new SessionContext(connection);
            var users = new UserContext(connection);
            contexts.AddRange(new DocumentContext[] { missions, localisation, sessions, users });
            connection.Open();
            missions.Missions.Add(Row("m1", new Mission { Id = M1, Number = 2, Name = "TapGame.A.1", Enabled = true }));
            missions.Missions.Add(Row("m2", new Mission { Id = M2, Number = 1, Name = "Quiz.B_0.1", Enabled = true }));
            missions.Missions.Add(Row("m3", new Mission { Id = Guid.NewGuid(), Number = 3, Name = "TapGame.C.2" }));
            foreach (string identifier in new[] { "nl", "en", "de" })
            {
                localisation.Localisation.Add(Row(identifier, new Localisation { Id = Guid.NewGuid(), Identifier = identifier, IsDefault = identifier == "en" }));
            }
            foreach (string key in new[] { "B", "C", "A" })
            {
                localisation.LocalisationKeys.Add(Row(key, new LocalisationKey { Id = Guid.NewGuid(), Key = key }));
            }
            sessions.MissionSessions.Add(Row("s1", new MissionSession { Id = Guid.NewGuid(), MissionId = M1, Result = (int)MissionResult.Success, SessionEndType = (int)SessionEndType.Standard, ModifiedAt = T }));
            sessions.MissionSessions.Add(Row("s2", new MissionSession { Id = Guid.NewGuid(), MissionId = M1, Result = (int)MissionResult.Failed, SynchronisedAt = T, ModifiedAt = T }));
            sessions.MissionSessions.Add(Row("s3", new MissionSession { Id = Guid.NewGuid(), MissionId = M2, Result = (int)MissionResult.Success, SessionEndType = (int)SessionEndType.Standard, SynchronisedAt = T, ModifiedAt = T.AddSeconds(1) }));
            sessions.PlayerSessions.Add(Row("p1", new PlayerSession { Id = Guid.NewGuid(), ModifiedAt = T }));
            sessions.PlayerSessions.Add(Row("p2", new PlayerSession { Id = Guid.NewGuid(), PlayerGroupId = G1, ModifiedAt = T }));
            sessions.PlayerSessions.Add(Row("p3", new PlayerSession { Id = Guid.NewGuid(), PlayerGroupId = G1, SynchronisedAt = T, ModifiedAt = T }));
            sessions.PlayerSessions.Add(Row("p4", new PlayerSession { Id = Guid.NewGuid(), PlayerGroupId = G1, SynchronisedAt = T, ModifiedAt = T.AddSeconds(1) }));
            users.Users.Add(Row("u1", new User { Id = U1, EmailAddress = "anna@example.com" }));
            users.Users.Add(Row("u2", new User { Id = U2, EmailAddress = "ben@example.com" }));
            users.GroupSubscriptions.Add(Row("g1", new GroupSubscription { Id = Guid.NewGuid(), GroupId = G1, UserId = U1 }));
            users.GroupSubscriptions.Add(Row("g2", new GroupSubscription { Id = Guid.NewGuid(), GroupId = G2, UserId = U1 }));
            users.GroupSubscriptions.Add(Row("g3", new GroupSubscription { Id = Guid.NewGuid(), GroupId = G1, UserId = U2 }));
            contexts.ForEach(c => c.SaveChanges());
        }

        private T Row<T>(string name, T row)
        {
            names[(Guid)typeof(T).GetProperty("Id").GetValue(row)] = name;
            return row;
        }
    }
}
