/*
 * A serializable Exception subtype that SceneLoader throws when started while busy, on an invalid
 * state or operation type, and when no current operation is set.
 */
using System;
using System.Runtime.Serialization;

namespace Torrotec.Framework
{
    /// <summary>
    /// SceneLoader exception.
    /// </summary>
    [Serializable]
    public class SceneLoaderException : Exception
    {
        public SceneLoaderException()
        {
        }

        public SceneLoaderException(string message) : base(message)
        {
        }

        public SceneLoaderException(string message, Exception inner) : base(message, inner)
        {
        }

        /// <summary>
        /// Rebuilds serialized instances.
        /// </summary>
        protected SceneLoaderException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
