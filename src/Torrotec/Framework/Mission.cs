/*
 * Describes one mission row: localisation keys for title and description, three star score
 * thresholds, an unlock flag, the scene name and an icon path, with its Objectives reached through
 * a navigation property. GetMissionIcon turns IconPath into a sprite through the shared
 * MissionIconPool cache.
 */
using System;
using Torrotec.Framework.Database;
using Torrotec.Framework.Database.Migrations;
using System.Collections.Generic;
using UnityEngine;

namespace Torrotec.Framework
{
	[Migrate(MigrationType.MigrateNew)]
	[Table("Missions")]
	public class Mission
	{
		[PrimaryKey] public Guid Id { get; set; }

		[Index(false)] public bool Enabled { get; set; }
		[Index(false)] public int Number { get; set; }
		public string Name { get; set; }
		public string TitleKey { get; set; }
		public string DescriptionKey { get; set; }

		/// <summary>
		/// Score thresholds for the one-, two- and three-star ratings.
		/// </summary>
		public int OneStarScore { get; set; }
		public int TwoStarScore { get; set; }
		public int ThreeStarScore { get; set; }

		public bool UnlockedByDefault { get; set; }

		public string MainSceneName { get; set; }
		/// <summary>
		/// Full asset path containing "Resources/"; the part after it, without extension, goes to
		/// Resources.Load.
		/// </summary>
		public string IconPath { get; set; }

		[NavigationProperty] public IList<Objective> Objectives { get; set; }

		/// <summary>
		/// Returns Sprite stored at `IconPath` resource folder.
		/// Thrown if path is not valid.
		/// </summary>
		/// <returns></returns>
		public Sprite GetMissionIcon()
		{
			try
			{
				return MissionIconPool.Instance.GetIcon(IconPath);
			}
			catch
			{
				// A null IconPath or a path without "Resources/" both end here, with the path in
				// the message.
				throw new Exception("IconPath is not valid. Check if icon is in resources path, and exists. Path: " + IconPath);
			}
		}
	}
}
