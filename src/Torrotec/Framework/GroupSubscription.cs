/*
 * Local row that links one user to one group in the GroupSubscriptions table. It has its own Guid
 * key, SetNull foreign keys to Groups and Users, and navigation properties for both ends.
 */
using Torrotec.Framework;
using Torrotec.Framework.Database;
using Torrotec.Framework.Database.Migrations;
using System;

namespace Torrotec.Framework
{
	[Migrate(MigrationType.NoMigrate)]
	[Table("GroupSubscriptions")]
    public class GroupSubscription
    {
		public GroupSubscription()
		{
		}

		[PrimaryKey]
		public Guid Id
		{
			get; set;
		}

		[ForeignKey("Groups", ConstrainmentType.SetNull)]
		public Guid GroupId
		{
			get; set;
		}

		[ForeignKey("Users", ConstrainmentType.SetNull)]
		public Guid UserId
		{
			get; set;
		}

		[NavigationProperty]
		public Group Group
		{
			get; set;
		}

		[NavigationProperty]
		public User User
		{
			get; set;
		}
	}
}
