/*
 * Serializable exception for file-server errors that adds no data of its own, only the usual
 * message, inner-exception and serialization constructors.
 */
using System;
using System.Runtime.Serialization;

namespace Dorvero.Core.MivaTra.FileServer
{
    [Serializable]
    class FileServerException : Exception
    {
        public FileServerException() { }
        public FileServerException(string message) : base(message) { }
        public FileServerException(string message, Exception innerException) : base(message, innerException) { }
        protected FileServerException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
