/*
 * Declares an internal exception type in the FileServer namespace; each of its constructors passes
 * its arguments straight to Exception and adds no state of its own.
 */
using System;
using System.Runtime.Serialization;

namespace Dorvero.Core.MivaTra.FileServer
{
    using System;
    using System.Runtime.Serialization;

    [Serializable]
    internal class NoConnectionException : Exception
    {
        public NoConnectionException()
        {
        }

        public NoConnectionException(string message) : base(message)
        {
        }

        public NoConnectionException(string message, Exception innerException) : base(message, innerException)
        {
        }

        /// <summary>
        /// Rebuilds the exception from serialized data; binary deserialization of a [Serializable]
        /// exception calls this constructor.
        /// </summary>
        protected NoConnectionException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
