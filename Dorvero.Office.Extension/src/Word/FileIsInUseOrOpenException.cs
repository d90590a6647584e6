/*
 * Serializable exception whose constructors pass the message and inner exception to Exception; the
 * protected one rebuilds it from SerializationInfo.
 */
using System;
using System.Runtime.Serialization;

namespace Dorvero.Office.Extension.Word
{
    [Serializable]
    public class FileIsInUseOrOpenException : Exception
    {
        private Exception e;

        public FileIsInUseOrOpenException()
        {
        }

        /// <summary>
        /// Passes e's message and e itself to Exception as Message and InnerException, and keeps e in the field.
        /// </summary>
        public FileIsInUseOrOpenException(Exception e) : base(e != null ? e.Message : null, e)
        {
            this.e = e;
        }

        public FileIsInUseOrOpenException(string message) : base(message)
        {
        }

        public FileIsInUseOrOpenException(string message, Exception innerException) : base(message, innerException)
        {
        }

        protected FileIsInUseOrOpenException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
