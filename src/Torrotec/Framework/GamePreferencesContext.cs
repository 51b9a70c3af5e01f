/*
 * Document-database context built on the given connection; it exposes the set used to store and
 * query GamePreferences records.
 */
using Torrotec.Framework.Database.Migrations;
using Torrotec.Framework.Database;

namespace Torrotec.Framework
{
    public class GamePreferencesContext : DocumentContext
    {
        public GamePreferencesContext(Torrotec.Framework.Database.IConnection connection) : base(connection) { }

        public Torrotec.Framework.DbSet<GamePreferences> GamePreferences { get; set; }
    }
}
