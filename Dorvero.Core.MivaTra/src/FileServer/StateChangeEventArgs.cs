namespace Dorvero.Core.MivaTra.FileServer
{
    /// <summary>
    /// Carries the new file server state to listeners.
    /// </summary>
    public class StateChangeEventArgs
    {
        /// <summary>
        /// Den opdaterede status
        /// </summary>
        public FileServerState State { get; private set; }

        /// <summary>
        /// Initialiser en ny instance af klassen.
        /// </summary>
        /// <param name="state">Opdateret status</param>
        public StateChangeEventArgs(FileServerState state)
        {
            State = state;
        }


    }
}
