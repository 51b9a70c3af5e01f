/*
 * Database entity for one application session, with the player sessions recorded under it.
 */
using System;
using System.Collections.Generic;
using Torrotec.Framework.Database.Migrations;


namespace Torrotec.Framework
{
    [Table("ApplicationSessions")]
    [Migrate(MigrationType.MigrateOld)]
    public class ApplicationSession : BaseSession 
    {
        public ApplicationSession()
            : base() { }

        [PrimaryKey]
        public Guid Id { get; set; }
        /// <summary>
        /// Player sessions point back to this row through their ApplicationSessionID foreign key.
        /// </summary>
        [NavigationProperty]
        public IList<PlayerSession> PlayerSessions { get; set; }
    }
}
