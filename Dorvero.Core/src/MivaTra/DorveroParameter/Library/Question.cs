/*
 * Two exception types share one shape: each adds no state of its own and hands its message, inner
 * exception or serialization data straight to Exception, so callers tell them apart only by type.
 */
using System;

namespace Dorvero.Core.MivaTra.DorveroParameter.Library
{
    [Serializable]
    public class FileQuestionException : Exception
    {
        public FileQuestionException() { }
        public FileQuestionException(string message) : base(message) { }
        public FileQuestionException(string message, Exception innerException) : base(message, innerException) { }
        /// <summary>
        /// Called when an instance is deserialized; the base constructor restores the message and
        /// inner exception from the info.
        /// </summary>
        protected FileQuestionException(
          System.Runtime.Serialization.SerializationInfo info,
          System.Runtime.Serialization.StreamingContext context) : base(info, context) { }
    }

    [Serializable]
    public class FuzziModeException : Exception
    {
        public FuzziModeException() { }
        public FuzziModeException(string message) : base(message) { }
        public FuzziModeException(string message, Exception innerException) : base(message, innerException) { }
        /// <summary>
        /// Mirrors the file-question constructor, so both types keep their details across
        /// serialization.
        /// </summary>
        protected FuzziModeException(
          System.Runtime.Serialization.SerializationInfo info,
          System.Runtime.Serialization.StreamingContext context) : base(info, context) { }
    }
}
