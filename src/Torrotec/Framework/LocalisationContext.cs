/*
 * Database context exposing the language, key and asset tables as DbSets over one connection,
 * which LocalisationService queries.
 */
using Torrotec.Framework.Database;

namespace Torrotec.Framework
{
	public class LocalisationContext : DocumentContext
	{
		public LocalisationContext(IConnection connection) : base(connection)
		{
		}

		public DbSet<Localisation> Localisation { get; set; }
		public DbSet<LocalisedAsset> LocalisedAssets { get; set; }
		public DbSet<LocalisationKey> LocalisationKeys { get; set; }
	}
}
