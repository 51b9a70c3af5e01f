/*
 * Property marker derived from iBoxDB's NotColumn, so any code checking for NotColumn also matches
 * it.
 */
using System;
using iBoxDB.LocalServer;

namespace Torrotec.Framework {
	[AttributeUsage (AttributeTargets.Property, AllowMultiple = false)]
	public class NoColumnAttribute : NotColumn {
	}
}
