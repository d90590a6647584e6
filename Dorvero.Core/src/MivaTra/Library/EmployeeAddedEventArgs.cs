/*
 * Event data that carries one Employee, fixed at construction and readable through Item.
 */
using System;

namespace Dorvero.Core.MivaTra.Library
{
    public class EmployeeAddedEventArgs : EventArgs
    {
        private Employee _item;

        /// <summary>
        /// Keeps the given reference as is, null included.
        /// </summary>
        public EmployeeAddedEventArgs(Employee item)
        {
            _item = item;
        }

        public Employee Item
        {
            get
            {
                return _item;
            }
        }
    }
}
