/*
 * Exception for an operation that names a user missing from the local store, as
 * PlayerSessionService.StartSession throws; marked Serializable and given the four usual
 * constructors.
 */
using System;

namespace Torrotec.Framework
{
    [Serializable]
    public class UserNotFoundException : Exception
    {
        public UserNotFoundException() { }
        public UserNotFoundException(string message) : base(message) { }
        public UserNotFoundException(string message, Exception inner) : base(message, inner) { }
        protected UserNotFoundException(
          System.Runtime.Serialization.SerializationInfo info,
          System.Runtime.Serialization.StreamingContext context)
            : base(info, context) { }
    }
}
