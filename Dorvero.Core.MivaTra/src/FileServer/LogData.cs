/*
 * Holds one file-server log entry, pairing a message type code with its text, both fixed once
 * constructed.
 */
using Dorvero.Core.Config;

namespace Dorvero.Core.MivaTra.FileServer
{
    public class LogData
    {
        public FileServerMessageType Code { get; private set; }
        public string Message { get; private set; }

        public LogData(FileServerMessageType code, string message)
        {
            this.Code = code;
            this.Message = message;
        }

    }
}
