/*
 * Database entity for one player's session within an application session. It records the player,
 * the group and how the player authenticated.
 */
using System;
using System.Collections.Generic;
using Torrotec.Framework.Database.Migrations;

namespace Torrotec.Framework
{
    [Table("PlayerSessions")]
    [Migrate(MigrationType.MigrateOld)]
    public class PlayerSession : BaseSession
    {
        public PlayerSession() { }

        [PrimaryKey]
        public Guid Id { get; set; }
        [ForeignKey("ApplicationSessions", ConstrainmentType.SetNull)]
        public Guid ApplicationSessionID { get; set; }
        /// <summary>
        /// The background sync uses this id to look up the user whose token authorises uploads for
        /// this session and its mission sessions.
        /// </summary>
        public Guid PlayerId { get; set; }
        /// <summary>
        /// Rows whose group id is Guid.Empty are never queued by PlayerSessionSynchronisation.
        /// </summary>
        public Guid PlayerGroupId { get; set; }
        public int AuthenticationType { get; set; }
        [NavigationProperty]
        public IList<MissionSession> MissionSessions { get; set; }
        [NavigationProperty]
        public ApplicationSession ApplicationSession { get; set; }

        public void SetAuthenticationType(AuthenticationType authenticationType)
        {
            // Stored as an int and cast back by GetAuthenticationType.
            AuthenticationType = (int)authenticationType;
        }

        public Framework.AuthenticationType GetAuthenticationType()
        {
            return (Framework.AuthenticationType)AuthenticationType;
        }
    }
}
