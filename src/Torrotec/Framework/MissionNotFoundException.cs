/*
 * Signals a failure through its type alone, with the standard message, inner-exception and
 * serialization constructors and no members of its own.
 */
using System;
using System.Runtime.Serialization;

namespace Torrotec.Framework
{
	[Serializable]
	public class MissionNotFoundException : Exception
	{
		public MissionNotFoundException() { }

		public MissionNotFoundException(string message) : base(message) { }

		public MissionNotFoundException(string message, Exception inner) : base(message, inner) { }

		protected MissionNotFoundException(
			SerializationInfo info,
			StreamingContext context) : base(info, context)
		{ }
	}
}
