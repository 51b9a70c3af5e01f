/*
 * Records a maximum length for a property. The value is stored as given, so zero or negative
 * lengths are not rejected here.
 */
using System;

namespace Torrotec.Framework {
	[AttributeUsage (AttributeTargets.Property, AllowMultiple = false)]
	public class MaxLengthAttribute : Attribute {
		protected int length;

		public MaxLengthAttribute (int length) {
			this.length = length;
		}

		public int Length {
			get {
				return this.length;
			}
		}
	}
}
