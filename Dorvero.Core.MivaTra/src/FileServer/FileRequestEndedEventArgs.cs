/*
 * Event data that wraps the pFile whose request ended; it does not derive from EventArgs, and it
 * stores whatever file it is given, including null.
 */
using Dorvero.Core.MivaTra.DorveroParameter.Library;

namespace Dorvero.Core.MivaTra.FileServer
{
    public class FileRequestEndedEventArgs
    {
        public pFile File { get; private set; }
        public FileRequestEndedEventArgs(pFile file)
        {
            File = file;
        }
    }
}
