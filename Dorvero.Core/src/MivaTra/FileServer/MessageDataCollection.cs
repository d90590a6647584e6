/*
 * A list of log entries that reports each addition to the FileServerLogic it was built with.
 */
using System;
using System.Collections.Generic;

namespace Dorvero.Core.MivaTra.FileServer
{
    public class MessageDataCollection : List<LogData>
    {
        private FileServerLogic _fileServerLogic;

        public MessageDataCollection(FileServerLogic fileServerLogic)
        {
            _fileServerLogic = fileServerLogic ?? throw new ArgumentNullException("FileServerLogic");
        }

        public FileServerLogic FileServerLogic => _fileServerLogic;

        public void Add(LogData item)
        {
            // The notification runs before base.Add, so a handler doesn't yet see the entry in the
            // list, and an exception here leaves it out.
            FileServerLogic.OnMessageAdded(item);
            base.Add(item);
        }
    }
}
