using System;


namespace Dorvero.Core.MivaTra
{
    /// <summary>
    /// Raised by the MivaTra module; the protected constructor keeps the exception serializable
    /// across boundaries.
    /// </summary>
    [Serializable]
    public class MivaTraException : Exception
    {
        public MivaTraException()
        { }

        public MivaTraException(string message)
            : base(message)
        { }

        public MivaTraException(string message, Exception innerException)
            : base(message, innerException)
        { }

        protected MivaTraException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) :
            base(info, context)
        { }
    }
}
