/*
 * Records a minimum length for a property. The value is stored as given, so zero or negative
 * lengths are not rejected here.
 */
using System;

namespace Torrotec.Framework {
	[AttributeUsage (AttributeTargets.Property, AllowMultiple = false)]
	public class MinLengthAttribute : Attribute {
		protected int length;

		public MinLengthAttribute (int length) {
			this.length = length;
		}

		public int Length {
			get {
				return this.length;
			}
		}
	}
}
