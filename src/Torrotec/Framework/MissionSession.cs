/*
 * Database entity for one mission played inside a player session, with the objective sessions
 * recorded under it and a total score.
 */
using System;
using System.Collections.Generic;
using Torrotec.Framework.Database.Migrations;

namespace Torrotec.Framework
{
    [Table("MissionSessions")]
    [Migrate(MigrationType.MigrateOld)]
    public class MissionSession : BaseSession 
    {
        public MissionSession() { }

        [PrimaryKey]
        public Guid Id { get; set; }
        [ForeignKey("PlayerSessions", ConstrainmentType.SetNull)]
        public Guid PlayerSessionID { get; set; }
        public Guid MissionId { get; set; }
        public int Result { get; set; }
        [NavigationProperty]
        public IList<ObjectiveSession> ObjectiveSessions { get; set; }
        [NavigationProperty]
        public PlayerSession PlayerSession { get; set; }

        public void SetResult(MissionResult result)
        {
            // Stored as an int and cast back by GetResult.
            Result = (int)result;
        }

        public MissionResult GetResult()
        {
            return (MissionResult)Result;
        }

        public int GetScore()
        {
            // A null list counts as no objectives and gives a score of 0.
            if (ObjectiveSessions == null)
                return 0;

            int result = 0;
            // Example: objective scores of 10, 5 and 0 give a total of 15.
            foreach(ObjectiveSession objSession in ObjectiveSessions)
            {
                result += objSession.Score;
            }

            return result;

        }
    }
}
