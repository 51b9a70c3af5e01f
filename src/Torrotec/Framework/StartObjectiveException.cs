/*
 * Adds nothing to Exception beyond its own type; it offers the standard message, inner-exception
 * and serialization constructors for callers.
 */
using System;
using System.Runtime.Serialization;

namespace Torrotec.Framework
{
	[Serializable]
	public class StartObjectiveException : Exception
	{
		public StartObjectiveException() { }

		public StartObjectiveException(string message) : base(message) { }

		public StartObjectiveException(string message, Exception inner) : base(message, inner) { }

		protected StartObjectiveException(
			SerializationInfo info,
			StreamingContext context) : base(info, context)
		{ }
	}
}
