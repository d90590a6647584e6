/*
 * Carries the new FileServerState as event data, set once in the constructor.
 */
namespace Dorvero.Core.MivaTra.FileServer
{
    public class StateChangeEventArgs
    {
        public FileServerState State { get; private set; }

        public StateChangeEventArgs(FileServerState state)
        {
            State = state;
        }
    }
}
