/*
 * Marker with no data for properties flagged as required, allowed once per property.
 */
using System;

namespace Torrotec.Framework {
	[AttributeUsage (AttributeTargets.Property, AllowMultiple = false)]
	public class RequiredAttribute : Attribute {

	}
}
