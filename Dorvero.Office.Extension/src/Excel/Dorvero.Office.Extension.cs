/*
 * A plain Exception subclass with no state of its own; every constructor passes its arguments
 * unchanged to the base class.
 */
using System;
using System.Runtime.Serialization;

namespace Dorvero.Office.Extension.Excel
{
    [Serializable]
    class ExcelNotinstalled : Exception
    {
        public ExcelNotinstalled()
        {
        }

        public ExcelNotinstalled(string message)
            : base(message)
        {
        }

        public ExcelNotinstalled(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Rebuilds the exception from serialized data; the [Serializable] attribute needs this
        /// constructor for deserialization to work.
        /// </summary>
        protected ExcelNotinstalled(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
