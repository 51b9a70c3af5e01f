/*
 * Maps the localisation tables through the framework's database attributes: a language row, a key
 * row, and an asset row joining one language to one key with its value. LocalisationService reads
 * the languages, walks a language's LocalisedAssets and, through each asset's LocalisationKey,
 * matches the key string and checks the key's type before using the value.
 */
using System;
using Torrotec.Framework.Database;
using Torrotec.Framework.Database.Migrations;
using System.Collections.Generic;

namespace Torrotec.Framework
{
	[Migrate(MigrationType.MigrateNew)]
	[Table("Localisations")]
	public class Localisation
	{
		[PrimaryKey] public Guid Id { get; set; }

		/// <summary>
		/// Exactly 2 characters
		/// </summary>
		[Required][MinLength(2)][MaxLength(2)] public string Identifier { get; set; }
		public string EnglishName { get; set; }
		public string NativeName { get; set; }
		/// <summary>
		/// LocalisationService uses the first row found with IsDefault set as the fallback language
		/// when no preference is stored.
		/// </summary>
		public bool IsDefault { get; set; }
		[NavigationProperty] public IList<LocalisedAsset> LocalisedAssets { get; set; }
	}

	[Table("LocalisationKeys")][Migrate(MigrationType.MigrateNew)]
	public class LocalisationKey
	{
		[PrimaryKey] public Guid Id { get; set; }

		/// <summary>
		/// Indexed string that GetTranslation, GetSprite and KeyExists compare against the
		/// requested key.
		/// </summary>
		[StringIndex(64, true)] public string Key { get; set; }
		[StringIndex(32, false)] public string Category { get; set; }

		/// <summary>
		/// Stored as an int; GetLocalisedKeyType and SetLocalisedKeyType convert it to and from the
		/// enum, and the service requires Text for translations and Image for sprites.
		/// </summary>
		public int LocalisedKeyType { get; set; }


		[NavigationProperty] public List<LocalisedAsset> LocalisedAssets { get; set; }

		public LocalisedKeyType GetLocalisedKeyType()
		{
			return (LocalisedKeyType)LocalisedKeyType;
		}

		public void SetLocalisedKeyType(LocalisedKeyType localisedKeyType)
		{
			this.LocalisedKeyType = (int)localisedKeyType;
		}
	}


	[Migrate(MigrationType.MigrateNew)]
	[Table("LocalisedAssets")]
	public class LocalisedAsset
	{
		[PrimaryKey] public Guid Id { get; set; }
		[ForeignKey("Localisations", ConstrainmentType.SetNull)]
		[Index(false)] public Guid LocalisationId { get; set; }
		[ForeignKey("LocalisationKeys", ConstrainmentType.SetNull)]
		[Index(false)] public Guid LocalisationKeyId { get; set; }
		/// <summary>
		/// For text keys the translation, possibly with formatter placeholders; for image keys JSON
		/// for a GuidToResourceMap whose Path lies under a Resources folder, or empty or "New
		/// Translation" when unset.
		/// </summary>
		public string Value { get; set; }

		[NavigationProperty] public LocalisationKey LocalisationKey { get; set; }
		[NavigationProperty] public Localisation Language { get; set; }
	}
}
