/*
 * A DocumentContext over an IConnection that exposes one DbSet per stored session kind:
 * application, player, mission and objective sessions.
 */
using UnityEngine;
using Torrotec.Framework.Database;

namespace Torrotec.Framework
{
    public class SessionContext : DocumentContext
    {
        public SessionContext(IConnection connection) : base(connection)
        {
        }

        public DbSet<ApplicationSession> ApplicationSessions { get; set; }

        public DbSet<PlayerSession> PlayerSessions { get; set; }

        /// <summary>
        /// ScoreService reads this set.
        /// </summary>
        public DbSet<MissionSession> MissionSessions { get; set; }

        public DbSet<ObjectiveSession> ObjectiveSessions { get; set; }
    }
}
