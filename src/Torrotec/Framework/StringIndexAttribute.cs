/*
 * Marks a string property for an index with a length, 32 by default, and an optional unique flag.
 * Both values are stored unchecked, so zero or negative lengths pass through. Only one is allowed
 * per property.
 */
using System;

namespace Torrotec.Framework {
	[AttributeUsage (AttributeTargets.Property, AllowMultiple = false)]
	public class StringIndexAttribute : Attribute {
		private int length;
		private bool isUnique;

		public StringIndexAttribute (int length = 32, bool isUnique = false) {
			this.length = length;
			this.isUnique = isUnique;
		}

		public bool IsUnique {
			get {
				return this.isUnique;
			}
		}

		public int Length {
			get {
				return this.length;
			}
		}

	}
}
