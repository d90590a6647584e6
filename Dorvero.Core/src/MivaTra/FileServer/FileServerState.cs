/*
 * States the file server can be in, from idle through connecting, reading, updating and searching.
 */
namespace Dorvero.Core.MivaTra.FileServer
{
  public enum FileServerState
  {
    Idle,
    ReConnection,
    NoConnection,
    OpenConnection,
    Reading,
    GhostUpdateing,
    UpdateFile,
    CreateFile,
    Searching,
    Importing,
    Requesting
  }
}
