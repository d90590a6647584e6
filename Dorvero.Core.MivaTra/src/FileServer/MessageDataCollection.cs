using System;
using System.Collections.Generic;

namespace Dorvero.Core.MivaTra.FileServer
{
    /// <summary>
    /// Collection af LogData til Logging formål og til brug for standard logging af Dorvero
    /// </summary>
    public class MessageDataCollection : List<LogData>
    {
        private FileServerLogic _fileServerLogic;

        /// <summary>
        /// Initialiser en ny instance af klassen.
        /// </summary>
        public MessageDataCollection(FileServerLogic fileServerLogic)
        {
            // A log collection cannot exist without an owner to notify.
            _fileServerLogic = fileServerLogic ?? throw new ArgumentNullException("FileServerLogic");
        }

        public FileServerLogic FileServerLogic => _fileServerLogic;
        /// <summary>
        /// Tilføjelse af nyt log element<br />
        /// Alle der er interesseret i Logging formål er automatisk inkluderet, og kan modta
        /// </summary>
        /// <param name="item"></param>
        public new void Add(LogData item)
        {
            // Listeners are told before the item is stored, so during the callback it is not yet
            // in the list.
            FileServerLogic.OnMessageAdded(item);
            base.Add(item);
        }
    }
}
