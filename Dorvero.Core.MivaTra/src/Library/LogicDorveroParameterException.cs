/*
 * Declares an internal, serializable exception with the four usual constructors; the protected one
 * restores state from SerializationInfo during deserialization.
 */
using System;
using System.Runtime.Serialization;

namespace Dorvero.Core.MivaTra.Library {
    [Serializable]
    class LogicDorveroParameterException : Exception {
        public LogicDorveroParameterException() {
        }

        public LogicDorveroParameterException(string message) : base(message) {
        }

        public LogicDorveroParameterException(string message, Exception innerException) : base(message, innerException) {
        }

        protected LogicDorveroParameterException(SerializationInfo info, StreamingContext context) : base(info, context) {
        }
    }
}
