/*
 * Declares an exception type with the four standard exception constructors, including the
 * protected one that serialization uses to rebuild an instance.
 */
using System;
using System.Runtime.Serialization;

namespace Dorvero.Core.MivaTra.DorveroParameter.Library
{
    [Serializable]
    public class FileQuestionException : Exception
    {
        public FileQuestionException()
        {
        }

        public FileQuestionException(string message) : base(message)
        {
        }

        public FileQuestionException(string message, Exception innerException) : base(message, innerException)
        {
        }

        protected FileQuestionException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
