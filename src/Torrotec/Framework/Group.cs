/*
 * Local database row for a group, stored in the Groups table and excluded from migrations.
 * OrganisationId is a foreign key to Organisations with a SetNull constraint, and Organisation
 * holds the related object when it is loaded.
 */
using Torrotec.Framework;
using Torrotec.Framework.Database;
using Torrotec.Framework.Database.Migrations;
using System;
using System.ComponentModel;

namespace Torrotec.Framework
{
	[Migrate(MigrationType.NoMigrate)]
	[Table("Groups")]
    public class Group : INotifyPropertyChanged
    {
		public Group()
		{
		}

		[PrimaryKey]
		public Guid Id
		{
			get; set;
		}

		public string DisplayName
		{
			get; set;
		}

		[ForeignKey("Organisations", ConstrainmentType.SetNull)]
		public Guid OrganisationId
		{
			get; set;
		}

		[NavigationProperty]
		public Organisation Organisation
		{
			get; set;
		}

		public event PropertyChangedEventHandler PropertyChanged;

		public void FirePropertyChanged(string propertyName, object value)
		{
			if (PropertyChanged != null)
			{
				PropertyChanged(propertyName, value);
			}
		}
	}
}
