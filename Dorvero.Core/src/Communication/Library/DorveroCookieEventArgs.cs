/*
 * Event payload that wraps a single DorveroCookie for cookie-related notifications.
 */
using System;

namespace Dorvero.Core.Communication.Library
{
  public class DorveroCookieEventArgs
  {
    public DorveroCookieEventArgs(DorveroCookie item)
    {
      Item = item;
    }

    public DorveroCookie Item { get; }
  }
}
