/*
 * Declares message kinds and the connection and work states a file server reports.
 */
using Dorvero.Core.Constants.Library;

namespace Dorvero.Core.MivaTra.FileServer {

    public enum FileServerMessageType {
        Message,
        Error,
        Note
    }

    public enum FileServerState{
        Idle,
        ReConnection,
        NoConnection,
        OpenConnection,
        Reading,
        GhostUpdateing,
        UpdateFile,
        CreateFile,
        Searching,
        Importing
    }

}
