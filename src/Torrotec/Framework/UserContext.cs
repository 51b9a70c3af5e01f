/*
 * Database context over the given connection that exposes the user, group, organisation and group
 * subscription sets read and saved by the user, group and organisation services.
 */
using Torrotec.Framework;
using Torrotec.Framework.Database;

namespace Torrotec.Framework
{
	public class UserContext : DocumentContext
	{
		public UserContext(IConnection connection) : base(connection)
		{
		}

		public DbSet<User> Users
		{
			get; set;
		}

		public DbSet<Group> Groups
		{
			get; set;
		}

		public DbSet<Organisation> Organisations
		{
			get; set;
		}

		public DbSet<GroupSubscription> GroupSubscriptions
		{
			get; set;
		}
	}
}
