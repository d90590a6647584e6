/*
 * Every constructor only passes its arguments to the matching Exception constructor, adding no
 * state of its own.
 */
using System;

namespace Dorvero.Core.MivaTra.Library {
	[Serializable]
	internal class LogicDorveroParameterException : Exception {
		public LogicDorveroParameterException() { }

		public LogicDorveroParameterException(string message)
			: base(message) { }

		public LogicDorveroParameterException(string message, Exception innerException)
			: base(message, innerException) { }

		/// <summary>
		/// Deserialization calls this constructor to rebuild the [Serializable] exception; without
		/// it, serialized instances could not be restored.
		/// </summary>
		protected LogicDorveroParameterException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
			: base(info, context) { }
	}
}
