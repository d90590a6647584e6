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
        /// Stores e only in the field, so Message and InnerException keep Exception's defaults.
        /// </summary>
        public FileIsInUseOrOpenException(Exception e)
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
