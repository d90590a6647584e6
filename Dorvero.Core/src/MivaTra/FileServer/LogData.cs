/*
 * Holds file-server log entries, each pairing a message type with text; the collection passes
 * every entry to the owning FileServerLogic before storing it.
 */
using System;
using System.Collections.Generic;

namespace Dorvero.Core.MivaTra.FileServer
{
    public class LogData
    {
        public FileServerMessageType Code { get; private set; }
        public string Message { get; private set; }
        public LogData(FileServerMessageType code, string message)
        {
            Code = code;
            Message = message;
        }
    }
    public class LogDataCollection : List<LogData>
    {
        private FileServerLogic _fileServerLogic;
        public FileServerLogic FileServerLogic
        {
            get
            {
                return _fileServerLogic;
            }
        }
        public LogDataCollection(FileServerLogic fileServerLogic)
        {
            // A null logic is rejected here, so Add never needs its own null check.
            _fileServerLogic = fileServerLogic ?? throw new ArgumentNullException("FileServerLogic");
        }
        /// <summary>
        /// Because this hides List.Add instead of overriding it, adds made through a List or IList
        /// reference skip the notification.
        /// </summary>
        public new void Add(LogData item)
        {
            // The notification runs first, so if OnLogAdded throws, the item is not stored.
            FileServerLogic.OnLogAdded(item);
            base.Add(item);
        }
    }

    public class LogDataEventsArgs
    {
        public LogData Item { get; private set; }
        public LogDataEventsArgs(LogData item)
        {
            Item = item;
        }
    }
}
