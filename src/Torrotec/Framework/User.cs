/*
 * Local database row for a user in the Users table, excluded from migrations. It holds the email
 * address with a string index, the bcrypt password hash, the API token and the current group.
 * IsGroupSet and IsOrganisationSet are computed rather than stored, and both treat Guid.Empty as
 * unset. GetGroup and GetOrganisation return the loaded navigation objects, or throw
 * NullReferenceException when either is missing.
 */
using System;
using System.ComponentModel;
using Torrotec.Framework.Database;
using Torrotec.Framework.Database.Migrations;

namespace Torrotec.Framework
{
	[Table("Users")]
	[Migrate(MigrationType.NoMigrate)]
	public class User : INotifyPropertyChanged
	{
		public User()
		{
		}

		[PrimaryKey]
		public Guid Id
		{
			get; set;
		}

		[StringIndex(100, false)]
		public string EmailAddress
		{
			get; set;
		}

		public string PasswordHash
		{
			get; set;
		}
		
		[ForeignKey("Groups", ConstrainmentType.SetNull)]
		public Guid CurrentGroupId
		{
			get; set;
		}

		[NavigationProperty]
		public Group CurrentGroup
		{
			get; set;
		}

		public string DisplayName
		{
			get; set;
		}

		public string Token
		{
			get; set;
		}

		[NoColumn]
		public bool IsGroupSet
		{
			get
			{
				return CurrentGroupId != Guid.Empty;
			}
		}

		[NoColumn]
		public bool IsOrganisationSet
		{
			get
			{
				if (!IsGroupSet)
				{
					return false;
				}

				// Needs CurrentGroup to be loaded: a set CurrentGroupId with a null CurrentGroup
				// makes this line throw.
				return CurrentGroup.OrganisationId != Guid.Empty;
			}
		}

		public Group GetGroup()
		{
			if (CurrentGroup == null)
			{
				throw new NullReferenceException("User group not set.");
			}

			return CurrentGroup;
		}

		public Organisation GetOrganisation()
		{
			if (CurrentGroup == null)
			{
				throw new NullReferenceException("User group not set.");
			}

			if (CurrentGroup.Organisation == null)
			{
				throw new NullReferenceException("User organisation not set.");
			}

			return CurrentGroup.Organisation;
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
