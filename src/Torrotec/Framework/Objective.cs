/*
 * Maps one objective row: its number, name, localisation title key and the Guid of its owning
 * mission, whose row the Mission navigation property holds.
 */
using System;
using Torrotec.Framework.Database;
using Torrotec.Framework.Database.Migrations;

namespace Torrotec.Framework
{
	[Table("Objectives")]
	[Migrate(MigrationType.MigrateNew)]
	public class Objective
	{
		[PrimaryKey] public Guid Id { get; set; }
		[Index(false)] public int Number { get; set; }
		public string Name { get; set; }
		public string TitleKey { get; set; }

		[ForeignKey("Missions", ConstrainmentType.SetNull)]
		public Guid MissionId { get; set; }

		[NavigationProperty] public Mission Mission { get; set; }
	}
}
