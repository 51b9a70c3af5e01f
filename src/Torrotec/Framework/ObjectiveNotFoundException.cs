/*
 * Adds no members to Exception and is told apart by type alone; it offers the usual message,
 * inner-exception and serialization constructors.
 */
using System;
using System.Runtime.Serialization;

namespace Torrotec.Framework
{
	[Serializable]
	public class ObjectiveNotFoundException : Exception
	{
		public ObjectiveNotFoundException() { }

		public ObjectiveNotFoundException(string message) : base(message) { }

		public ObjectiveNotFoundException(string message, Exception inner) : base(message, inner) { }

		protected ObjectiveNotFoundException(
			SerializationInfo info,
			StreamingContext context) : base(info, context)
		{ }
	}
}
