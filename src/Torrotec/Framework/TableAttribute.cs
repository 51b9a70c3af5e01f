/*
 * Names the table a class maps to. It applies only to classes, once each, and stores the name
 * unchecked.
 */
using System;

namespace Torrotec.Framework {
	[AttributeUsage (AttributeTargets.Class, AllowMultiple = false)]
	public class TableAttribute : Attribute {
		protected string name;

		public TableAttribute (string name) {
			this.name = name;
		}

		public string Name {
			get {
				return this.name;
			}
		}
	}
}
