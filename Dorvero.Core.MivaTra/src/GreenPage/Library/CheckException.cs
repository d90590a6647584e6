/*
 * Exception that can carry a list of option items together with one selected item, for callers
 * that catch it and act on both. The other constructors follow the usual message, inner-exception
 * and serialization forms and leave the list empty.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Dorvero.Core.MivaTra.GreenPage.Library
{
    [Serializable]
    public class CheckException : Exception
    {
        public List<GreenPageOptionItem> NewItem { get; } = new List<GreenPageOptionItem>();

        public CheckException()
        {
        }

        public CheckException(string message) : base(message)
        {
        }

        public CheckException(List<GreenPageOptionItem> newItem, GreenPageOptionItem selectedItem)
        {
            // This replaces the initial empty list, so NewItem is null when null is passed. No
            // message reaches the base exception here.
            NewItem = newItem;
            SelectedItem = selectedItem;
        }

        public CheckException(string message, Exception innerException) : base(message, innerException)
        {
        }

        protected CheckException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        public GreenPageOptionItem SelectedItem { get; }
    }
}
