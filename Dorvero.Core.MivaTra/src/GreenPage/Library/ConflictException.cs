/*
 * Exception carrying an optional ConflictItem that names the option item in conflict. Only the
 * message-and-item constructor sets it, so ConflictItem is null after every other constructor.
 */
using System;
using System.Runtime.Serialization;

namespace Dorvero.Core.MivaTra.GreenPage.Library
{
    [Serializable]
    public class ConflictException : Exception
    {
        public ConflictException()
        {
        }

        public ConflictException(string message) : base(message)
        {
        }

        public ConflictException(string message, ConflictItem conflictItem) : base(message)
        {
            ConflictItem = conflictItem;
        }


        public ConflictException(string message, Exception innerException) : base(message, innerException)
        {
        }

        protected ConflictException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        public ConflictItem ConflictItem { get; }
    }
}
