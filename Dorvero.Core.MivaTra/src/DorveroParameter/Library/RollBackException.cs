/*
 * Provides an exception type for rollback failures, with the standard message, inner-exception and
 * serialization constructors.
 */
using System;
using System.Runtime.Serialization;

namespace Dorvero.Core.MivaTra.DorveroParameter.Library
{
    [Serializable]
    public class RollBackException : Exception
    {
        public RollBackException()
        {
        }

        public RollBackException(string message) : base(message)
        {
        }

        public RollBackException(string message, Exception innerException) : base(message, innerException)
        {
        }

        /// <summary>
        /// Used by binary serialization to rebuild the exception from stored data.
        /// </summary>
        protected RollBackException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
