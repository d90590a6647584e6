/*
 * Kinds of file server messages: plain message, error or note.
 */
namespace Dorvero.Core.MivaTra.FileServer
{
  public enum FileServerMessageType
  {
    Message,
    Error,
    Note
  }
}
