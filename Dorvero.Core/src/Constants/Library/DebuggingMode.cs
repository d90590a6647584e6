/*
 * Debug levels: Release and Error share the value 0, and Debug equals Warning plus Message.
 */
using System;

namespace Dorvero.Core.Constants.Library
{
  [Flags]
  public enum DebuggingMode
  {
    Release = 0x00,
    Error = 0x00,
    Warning = 0x01,
    Message = 0x02,
    Debug = 0x03,
  }
}
