/*
 * Event data carrying one SqlTable, whose setter is private, so it is fixed at construction.
 */
using System;

namespace Dorvero.Core.MivaTra.SqlCreater.Library
{
    public class SqlTableItemEventArgs : EventArgs
    {
        public SqlTable Item
        {
            get; private set;
        }

        public SqlTableItemEventArgs(SqlTable item)
        {
            Item = item;
        }
    }
}
