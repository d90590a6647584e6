/*
 * Event data that carries one Holiday, fixed at construction and readable through Item.
 */
using System;

namespace Dorvero.Core.MivaTra.Library
{
    public class HolidayItemAddedEventArgs : EventArgs
    {
        private Holiday _item;

        /// <summary>
        /// Keeps the given reference as is, null included.
        /// </summary>
        public HolidayItemAddedEventArgs(Holiday item)
        {
            _item = item;
        }

        public Holiday Item
        {
            get
            {
                return _item;
            }
        }
    }
}
