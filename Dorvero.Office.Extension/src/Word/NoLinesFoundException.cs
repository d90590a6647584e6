/*
 * Exception type visible only within its assembly, with the standard message, inner-exception and
 * serialization constructors, each forwarding to Exception.
 */
using System;
using System.Runtime.Serialization;

namespace Dorvero.Office.Extension.Word
{
    [Serializable]
    internal class NoLinesFoundException : Exception
    {
        public NoLinesFoundException()
        {
        }

        public NoLinesFoundException(string message) : base(message)
        {
        }

        public NoLinesFoundException(string message, Exception innerException) : base(message, innerException)
        {
        }

        /// <summary>
        /// Restores the base Exception state from SerializationInfo when deserialized.
        /// </summary>
        protected NoLinesFoundException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
