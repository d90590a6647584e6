/*
 * Event data that carries a document number string; the constructor rejects a null number with an
 * ArgumentNullException.
 */
using System;

namespace Dorvero.Core.MivaTra.FileServer
{
    public class DocumentEventArgs : EventArgs
    {
        public DocumentEventArgs(string number)
        {
            Number = number ?? throw new ArgumentNullException("number");
        }
        public string Number { get; }
    }
}
