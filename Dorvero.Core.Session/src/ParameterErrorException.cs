/*
 * Exception that can carry the LogicDorveroParameter of the failed request next to the message.
 * Only the constructor taking both a message and a parameter fills it.
 */
using Dorvero.Core.MivaTra.DorveroParameter;
using System;
using System.Runtime.Serialization;

namespace Dorvero.Core.Session
{
    [Serializable]
    public class ParameterErrorException : Exception
    {
        /// <summary>
        /// Stays null for every other constructor, including the serialization constructor, which
        /// does not restore it.
        /// </summary>
        public LogicDorveroParameter Parameter { get; } = null;

        public ParameterErrorException()
        {

        }

        public ParameterErrorException(string message) : base(message)
        {

        }

        public ParameterErrorException(string message, Exception innerException) : base(message, innerException)
        {

        }
        public ParameterErrorException(string message, LogicDorveroParameter parameter) : this(message)
        {
            Parameter = parameter;
        }

        protected ParameterErrorException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            
        }
    }
}
