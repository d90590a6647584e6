/*
 * Signals a parameter error and can carry the LogicDorveroParameter involved; it offers the
 * standard exception constructors plus one that takes that parameter.
 */
namespace Dorvero.Core.Session
{
    using System;
    using System.Runtime.Serialization;

    using Dorvero.Core.MivaTra.DorveroParameter;

    [Serializable]
    public class ParameterErrorException : Exception
    {
        #region Constructors

        public ParameterErrorException()
        {
        }

        public ParameterErrorException(string message) : base(message)
        {
        }

        public ParameterErrorException(string message, Exception innerException) : base(message, innerException)
        {
        }

        /// <summary>
        /// The only constructor that sets Parameter; every other one leaves it null.
        /// </summary>
        public ParameterErrorException(string message, LogicDorveroParameter parameter) : this(message)
        {
            this.Parameter = parameter;
        }

        protected ParameterErrorException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// Read-only, so it is fixed when the exception is built.
        /// </summary>
        public LogicDorveroParameter Parameter { get; }

        #endregion
    }
}
