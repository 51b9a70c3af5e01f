/*
 * Local database row for an organisation in the Organisations table, excluded from migrations.
 * Groups is a navigation list of the groups that reference it; OrganisationService sets it to an
 * empty list when it creates an organisation from API data.
 */
using Torrotec.Framework;
using Torrotec.Framework.Database;
using Torrotec.Framework.Database.Migrations;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Torrotec.Framework
{
	[Migrate(MigrationType.NoMigrate)]
	[Table("Organisations")]
	public class Organisation : INotifyPropertyChanged
	{
		public Organisation() : base()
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

        [NavigationProperty]
        public IList<Group> Groups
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
