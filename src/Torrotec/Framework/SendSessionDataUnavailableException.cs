/*
 * Exception the session endpoints put in a rejected promise when GameProperties.SendSessionData is
 * off. It offers the four usual Exception constructors, including the serialization one.
 */
using System;
using System.Runtime.Serialization;

namespace Torrotec.Framework
{
	[Serializable]
	public class SendSessionDataUnavailableException : Exception
	{
		public SendSessionDataUnavailableException ()
		{
		}

		public SendSessionDataUnavailableException (string message) : base (message)
		{
		}

		public SendSessionDataUnavailableException (string message, Exception inner) : base (message, inner)
		{
		}

		protected SendSessionDataUnavailableException (
			SerializationInfo info, 
			StreamingContext context) : base (info, context)
		{
		}
	}
}
