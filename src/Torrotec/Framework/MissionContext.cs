/*
 * Database context exposing the mission and objective tables over one connection.
 */
using Torrotec.Framework.Database;

namespace Torrotec.Framework
{
	public class MissionContext : DocumentContext
	{
		public MissionContext(IConnection connection) : base (connection)
		{
		}

		public DbSet<Mission> Missions { get; set; }
		public DbSet<Objective> Objectives { get; set; }
	}
}
