/*
 * Declares a serializable exception type that adds no members of its own; each constructor passes
 * its arguments straight to Exception.
 */
using System;
using System.Runtime.Serialization;

namespace Dorvero.Core.Communication.Library
{
    [Serializable()]
    public class CommunicationException : Exception
    {
        public CommunicationException() : base() { }
        public CommunicationException(string message) : base(message) { }
        public CommunicationException(string message, Exception innerException) : base(message, innerException) { }
        /// <summary>
        /// Serialization constructor: the base class restores the message and inner exception from
        /// info when an instance is deserialized.
        /// </summary>
        protected CommunicationException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
