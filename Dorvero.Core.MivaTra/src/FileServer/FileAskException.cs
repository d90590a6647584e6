/*
 * Serializable exception with the standard constructor set, plus one that records an integer id, a
 * name and a status message for the caller to inspect.
 */
using System;
using System.Runtime.Serialization;

namespace Dorvero.Core.MivaTra.FileServer
{
    [Serializable]
    public class FileAskException : Exception
    {
        public FileAskException() { }
        public FileAskException(string message) : base(message) { }
        public FileAskException(string message, Exception innerException) : base(message, innerException) { }
        /// <summary>
        /// No message reaches the base class here, so Message holds the default text and the three
        /// values can be read only through the properties.
        /// </summary>
        public FileAskException(int id, string name, string msgStatus)
        {
            Id = id;
            Name = name;
            MsgStatus = msgStatus;
        }
        protected FileAskException(SerializationInfo info, StreamingContext context) : base(info, context) { }
        public int Id { get; }
        public string Name { get; }
        public string MsgStatus { get; }
    }
}
