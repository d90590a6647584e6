/*
 * Internal serializable exception with the usual constructor set: no arguments, a message, a
 * message with an inner exception, and the protected constructor used for deserialization.
 */
using System;
using System.Runtime.Serialization;

namespace Dorvero.Core.MivaTra.SqlCreater.Library
{
    [Serializable]
    internal class ItemLimitException : Exception
    {
        public ItemLimitException()
        {
        }

        public ItemLimitException(string message) : base(message)
        {
        }

        public ItemLimitException(string message, Exception innerException) : base(message, innerException)
        {
        }

        protected ItemLimitException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
