/*
 * Thrown by the session services' StartSession when a session is already running or a required
 * parent session or mission is missing. It offers the standard exception constructors plus the
 * serialization constructor that [Serializable] needs.
 */
using System;
using System.Runtime.Serialization;

namespace Torrotec.Framework
{
    [Serializable]
    public class StartSessionException : Exception
    {
        public StartSessionException() { }
        public StartSessionException(string message) : base(message) { }
        public StartSessionException(string message, System.Exception inner) : base(message, inner) { }
        protected StartSessionException(
          SerializationInfo info,
          StreamingContext context) : base(info, context) { }
    }
}
