/*
 * Adds no members to Exception; callers tell it apart by type alone, with the standard message,
 * inner-exception and serialization constructors.
 */
using System;
using System.Runtime.Serialization;

namespace Torrotec.Framework
{
	[Serializable]
	public class EndObjectiveException : Exception
	{
		public EndObjectiveException() { }

		public EndObjectiveException(string message) : base(message) { }

		public EndObjectiveException(string message, Exception inner) : base(message, inner) { }

		protected EndObjectiveException(
			SerializationInfo info,
			StreamingContext context) : base(info, context)
		{ }
	}
}
