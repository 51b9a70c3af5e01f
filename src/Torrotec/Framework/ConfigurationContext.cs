/*
 * Exposes the Configurations table as a DbSet through a DocumentContext opened on the given
 * connection.
 */
namespace Torrotec.Framework
{
    using Torrotec.Framework.Database;

    
    public class ConfigurationContext : DocumentContext
    {
        public ConfigurationContext (IConnection connection) : base (connection)
        {
        }

        public DbSet<Configuration> Configurations { get; set; }
    }
}
