/*
 * An exception distinguished only by its type, offering the standard message, inner-exception and
 * serialization constructors of Exception.
 */
using System;
using System.Runtime.Serialization;

namespace Torrotec.Framework
{
	[Serializable]
	public class LoadMissionException : Exception
	{
		public LoadMissionException() { }

		public LoadMissionException(string message) : base(message) { }

		public LoadMissionException(string message, Exception inner) : base(message, inner) { }

		protected LoadMissionException(
			SerializationInfo info,
			StreamingContext context) : base(info, context)
		{ }
	}
}
