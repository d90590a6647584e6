/*
 * Two event-argument types: one carries a required document number string, the other carries the
 * pFile whose request ended.
 */
using System;
using Dorvero.Core.MivaTra.DorveroParameter;
using Dorvero.Core.MivaTra.DorveroParameter.Library;

namespace Dorvero.Core.MivaTra.FileServer
{
    public class DocumentEventArgs : EventArgs
    {
        public DocumentEventArgs(string number)
        {
            // A null number throws at construction, so handlers can read Number without a null
            // check.
            Number = number ?? throw new ArgumentNullException("number");
        }

        public string Number { get; }
    }

    public class FileRequestEndedEventArgs
    {
        public pFile File { get; private set; }

        public FileRequestEndedEventArgs(pFile file)
        {
            // Unlike Number above, a null file is accepted and stored as is.
            File = file;
        }
    }
}
