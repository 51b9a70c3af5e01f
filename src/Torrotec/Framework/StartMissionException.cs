/*
 * Distinguished from other exceptions only by type, with the usual message, inner-exception and
 * serialization constructors.
 */
using System;
using System.Runtime.Serialization;

namespace Torrotec.Framework
{
	[Serializable]
	public class StartMissionException : Exception
	{
		public StartMissionException() { }

		public StartMissionException(string message) : base(message) { }

		public StartMissionException(string message, Exception inner) : base(message, inner) { }

		protected StartMissionException(
			SerializationInfo info,
			StreamingContext context) : base(info, context)
		{ }
	}
}
