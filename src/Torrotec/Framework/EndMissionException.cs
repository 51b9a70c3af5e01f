/*
 * Carries a failure only through its type and message, adding no members beyond the usual message,
 * inner-exception and serialization constructors.
 */
using System;
using System.Runtime.Serialization;

namespace Torrotec.Framework
{
	[Serializable]
	public class EndMissionException : Exception
	{
		public EndMissionException() { }

		public EndMissionException(string message) : base(message) { }

		public EndMissionException(string message, Exception inner) : base(message, inner) { }

		protected EndMissionException(
			SerializationInfo info,
			StreamingContext context) : base(info, context)
		{ }
	}
}
