/*
 * Marks the direction of a debug message as sent or received.
 */
namespace Dorvero.Core.Debugging.Library
{
  public enum MessageType
  {
    Send,
    Receive
  }
}
