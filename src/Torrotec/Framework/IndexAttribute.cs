/*
 * Marks a property for an index, which is non-unique unless isUnique is passed as true. Only one
 * is allowed per property.
 */
using System;

namespace Torrotec.Framework {
	[AttributeUsage (AttributeTargets.Property, AllowMultiple = false)]
	public class IndexAttribute : Attribute {
		private bool isUnique;

		public IndexAttribute (bool isUnique = false) {
			this.isUnique = isUnique;
		}

		public bool IsUnique {
			get {
				return this.isUnique;
			}
		}
	}
}
