/*
 * Class attribute, allowed once per class, naming the MigrationType that MigrationManager applies
 * to that entity's table when the database is upgraded.
 */
using System;

namespace Torrotec.Framework.Database.Migrations
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public class MigrateAttribute : Attribute
    {
        MigrationType migrationType;

        public MigrateAttribute(MigrationType migrationType)
        {
            this.migrationType = migrationType;
        }

        public MigrationType MigrationType
        {
            get
            {
                return migrationType;
            }
        }
    }
}
