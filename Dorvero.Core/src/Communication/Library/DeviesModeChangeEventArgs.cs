/*
 * Carries a DeviesMode value in event arguments, raised whenever that mode changes.
 */
using System;

namespace Dorvero.Core.Communication.Library
{
  public enum DeviesMode
  {
    None = 0,
    Desktop = 1,
    Mobil = 2,
    Tablet = 3
  }

  public class DeviesModeChangeEventArgs : EventArgs
  {
    public DeviesModeChangeEventArgs(DeviesMode mode)
    {
      Mode = mode;
    }


    public DeviesMode Mode { get; }
  }
}
