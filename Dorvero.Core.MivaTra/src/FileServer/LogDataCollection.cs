/*
 * Stores log entries in a list that reports each entry to the owning FileServerLogic before
 * storing it, and defines the event argument carrying one entry.
 */
using System;
using System.Collections.Generic;

namespace Dorvero.Core.MivaTra.FileServer
{
    public class LogDataCollection : List<LogData>
    {
        private FileServerLogic _fileServerLogic;

        public LogDataCollection(FileServerLogic fileServerLogic)
        {
            this._fileServerLogic = (fileServerLogic == null) ? throw new ArgumentNullException("FileServerLogic") : fileServerLogic;
        }

        public FileServerLogic FileServerLogic => _fileServerLogic;

        /// <summary>
        /// Hides List.Add, so reporting happens only through this type, and AddRange or calls
        /// through List&lt;LogData&gt; skip it.
        /// </summary>
        new public void Add(LogData item)
        {
            // Reports first, so if OnLogAdded throws, the item is not stored.
            this.FileServerLogic.OnLogAdded(item);
            base.Add(item);
        }
    }

    #region EventArgs

    public class LogDataEventsArgs
    {
        public LogData Item { get; private set; }

        public LogDataEventsArgs(LogData item)
        {
            this.Item = item;
        }
    }
    #endregion
}
