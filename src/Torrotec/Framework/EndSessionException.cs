/*
 * A serializable Exception subtype that adds no data or behaviour; each constructor hands its
 * arguments straight to the matching Exception constructor.
 */
using System;
using Torrotec.Framework.Database;

namespace Torrotec.Framework
{
    [Serializable]
    public class EndSessionException : Exception
    {
        public EndSessionException()
        { 
        }

        public EndSessionException(string message) : base(message)
        {
        }

        public EndSessionException(string message, Exception inner) : base(message, inner)
        {
        }

        /// <summary>
        /// Lets the [Serializable] type be rebuilt from serialized data.
        /// </summary>
        protected EndSessionException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
        {
        }
    }
}
