/*
 * Marks a property as referring to another table by name, with a ConstrainmentType that defaults
 * to ConstrainmentType.Default. Only one is allowed per property, and the values are stored
 * exactly as passed.
 */
using System;

namespace Torrotec.Framework {
	[AttributeUsage (AttributeTargets.Property, AllowMultiple = false)]
	public class ForeignKeyAttribute : Attribute {
		private readonly string tableName;
		private readonly ConstrainmentType constraintType;

		public ForeignKeyAttribute (string tableName, ConstrainmentType constraintType = ConstrainmentType.Default) {
			this.tableName = tableName;
			this.constraintType = constraintType;
		}

		public string TableName {
			get {
				return this.tableName;
			}
		}

		public ConstrainmentType ConstraintType {
			get {
				return this.constraintType;
			}
		}
	}
}
