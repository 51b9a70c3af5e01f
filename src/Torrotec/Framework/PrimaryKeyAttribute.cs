/*
 * Marker with no data for the property that holds an entity's primary key, allowed once per
 * property.
 */
using System;

namespace Torrotec.Framework {
	[AttributeUsage (AttributeTargets.Property, AllowMultiple = false)]
	public class PrimaryKeyAttribute : Attribute {
	}
}
