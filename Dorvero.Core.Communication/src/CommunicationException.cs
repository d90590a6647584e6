/*
 * Defines the exception the communication layer raises when opening a socket fails, keeping the
 * message and the original error, with the constructor that serialization of exceptions requires.
 */
using System;
using System.Runtime.Serialization;

namespace Dorvero.Core.Communication
{
    [Serializable]
    public class CommunicationException : Exception
    {
        public CommunicationException() : base() { }

        public CommunicationException(String message) : base(message) { }

        public CommunicationException(String message, Exception innerException) : base(message, innerException) { }

        protected CommunicationException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
