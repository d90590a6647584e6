/*
 * Exception for checks on GreenPageOptionItem values. Besides the standard message,
 * inner-exception and serialization constructors, one constructor carries a list of new items and
 * a selected item instead of a message.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Dorvero.Core.MivaTra.GreenPage.Library
{
    [Serializable]
    public class CheckException : Exception
    {
        public CheckException()
        {
        }

        public CheckException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Sets no message, so Message falls back to the base default. NewItem is replaced by the
        /// given list, which may be null. The other constructors leave NewItem as an empty list and
        /// SelectedItem null.
        /// </summary>
        public CheckException(List<GreenPageOptionItem> newItem, GreenPageOptionItem selectedItem)
        {
            NewItem = newItem;
            SelectedItem = selectedItem;
        }

        public CheckException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        protected CheckException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public GreenPageOptionItem SelectedItem { get; }

        public List<GreenPageOptionItem> NewItem { get; } = new List<GreenPageOptionItem>();
    }
}
