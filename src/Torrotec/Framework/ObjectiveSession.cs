/*
 * Database entity for one objective attempted within a mission session, with its score and result.
 */
using System;
using Torrotec.Framework.Database.Migrations;

namespace Torrotec.Framework
{
    [Migrate(MigrationType.MigrateOld)]
    [Table("ObjectiveSessions")]
    public class ObjectiveSession : BaseSession 
    {
        public ObjectiveSession() { }


        [PrimaryKey]
        public Guid Id { get; set; }
        /// <summary>
        /// MissionSession.GetScore adds up this value across a mission's objective sessions.
        /// </summary>
        public int Score { get; set; }
        [ForeignKey("MissionSessions", ConstrainmentType.SetNull)]
        public Guid MissionSessionID { get; set; }
        public int Result { get; set; }
        public Guid ObjectiveId { get; set; }
        /// <summary>
        /// The background sync reaches the owning user through this session and its player session.
        /// </summary>
        [NavigationProperty]
        public MissionSession MissionSession { get; set; }

        public void SetResult(MissionResult result)
        {
            // Uses the same MissionResult enum as missions, stored as an int and cast back by
            // GetResult.
            Result = (int)result;
        }

        public MissionResult GetResult()
        {
            return (MissionResult)Result;
        }
    }
}
