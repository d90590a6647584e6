/*
 * Event data carrying one SqlItem, set only through the constructor.
 */
using System;

namespace Dorvero.Core.MivaTra.SqlCreater.Library
{
  public class SqlItemEventArgs : EventArgs
  {
    public SqlItem Item { get; private set; }

    public SqlItemEventArgs(SqlItem item)
    {
      Item = item;
    }
  }
}
