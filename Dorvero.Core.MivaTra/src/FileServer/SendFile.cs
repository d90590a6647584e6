using System.Collections.Generic;
using System.IO;

namespace Dorvero.Core.MivaTra.FileServer
{
    /// <summary>
    /// Den fil der skal sendes til VS-Onlie indekseres.
    /// </summary>
    public class SendFile
    {
        /// <summary>
        /// Initialiser en ny instance af klassen.
        /// </summary>
        /// <param name="file">Filen som skal sendes</param>

        public SendFile(string file)
        {
            File = file;
        }

        /// <summary>
        /// Filen som skal sendes til MS-Onlie
        /// </summary>
        public string File { get; }
    }
    /// <summary>
    /// Filer at sende til VS
    /// </summary>
    public class SendFileColletion : List<SendFile>
    {
        /// <summary>
        /// Initialiserer en ny instance af klassen
        /// </summary>
        public SendFileColletion()
        {
        }

        /// <summary>
        /// Søg efter en sendt fil
        /// </summary>
        /// <param name="filename">Sendt filnavn</param>
        /// <returns></returns>
        public SendFile Get(string filename)
        {
            return Find(x => x.File == filename);
        }
        /// <summary>
        /// Tilføj et element til.
        /// </summary>
        /// <param name="filename">Sendt filnavn</param>
        public void Add(string filename)
        {
            // Duplicate names are ignored, so each file name is held only once.
            if (Get(filename) != null) return;
            Add(new SendFile(filename));
        }
        /// <summary>
        /// Fjern et element fra.
        /// </summary>
        /// <param name="filename">Fil</param>
        public void Remove(string filename)
        {
            // Repeats until no match remains, in case the plain list Add was used to add
            // duplicates.
            while (true)
            {
                SendFile sendFile = Get(filename);
                if (sendFile == null) break;
                Remove(sendFile);
            }
        }
    }
}
