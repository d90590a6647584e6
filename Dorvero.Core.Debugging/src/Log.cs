/*
 * Writes text lines and formatted socket byte buffers to log files, appending to files in a log
 * directory. Instances are usually obtained through a lock-guarded shared instance, though the
 * constructor is also public. Message appends one line under a lock and stops logging for good
 * after its first write failure. SocketMessage splits a buffer into NUL-delimited segments and
 * writes each one on its own line, retrying when the file is busy. Reset deletes the three file
 * names derived from OutputFileName.
 */
using System;
using System.IO;
using System.Threading;

using Dorvero.Core.Constants;
using Dorvero.Core.Debugging.Library;
namespace Dorvero.Core.Debugging
{

    public class Log
    {
        public string OutputFileName { get; set; } = string.Empty;

        private readonly object logSyncRoot = new object();

        private bool criticalError;
        private string criticalMessage;

        private bool _enabled;
        private DirectoryInfo _logDirectory;

        /// <summary>
        /// Shared instance; whichever GetInstance overload runs first decides its file name.
        /// </summary>
        private static Log instance;
        private static readonly object instanceSyncRoot = new object();

        public static Log GetInstance()
        {
            lock (instanceSyncRoot)
            {
                if (instance == null)
                {
                    instance = new Log("Debugging.ini");
                }
                return instance;
            }
        }

        /// <summary>
        /// The argument only matters when no instance exists yet; later calls return the existing
        /// instance and ignore it.
        /// </summary>
        public static Log GetInstance(string outputFileName)
        {
            lock (instanceSyncRoot)
            {
                if (instance == null)
                {
                    instance = new Log(outputFileName);
                }
                return instance;
            }
        }

        public Log(string outputFileName)
        {
            // A null or empty name falls back to the same default that the parameterless
            // GetInstance uses.
            if (string.IsNullOrEmpty(outputFileName)) outputFileName = "Debugging.ini";

            OutputFileName = outputFileName;

            this.criticalError = false;


            this._logDirectory = Folder.LogPath;
            
            this._enabled = true;
        }

        public bool Enabled
        {
            get { return _enabled; }
            set
            {
                // Logging is forced on before the notice is written, so the "Log Disable" line
                // still reaches the file when turning logging off; the requested value is stored
                // only afterwards.
                this._enabled = true;

                if (value)
                    this.Message("[" + DateTime.Now.ToLongTimeString() + " Log Enabled]");
                else
                    this.Message("[" + DateTime.Now.ToLongTimeString() + " Log Disable]");

                _enabled = value;
            }
        }

        private DirectoryInfo LogDirectory
        {
            get { return this._logDirectory; }
        }

        public string SocketFileName
        {
            get
            {
                return "Socket." + OutputFileName;
            }
        }

        public string DorveroNetFileName
        {
            get
            {
                return "DorveroNet."+ OutputFileName;
            }
        }

        /// <summary>
        /// Redirects all later writes, creating the folder if it is missing; files already written
        /// in the previous directory are left where they are.
        /// </summary>
        public void SetLogDirectory(string path)
        {
            this._logDirectory = new DirectoryInfo(path);
            if (!this.LogDirectory.Exists)
                this.LogDirectory.Create();
        }

        public void Message(string data)
        {
            Message(data, this.OutputFileName);
        }

        /// <summary>
        /// The file name is resolved against LogDirectory, so a bare name such as the default lands
        /// in the current log directory.
        /// </summary>
        public void Message(string data, string filename)
        {
            lock (this.logSyncRoot)
            {
                // Once a write has failed, every later call returns here, so nothing more is
                // logged by any filename for the life of this instance.
                if (this.criticalError)
                    return;

                if(this.Enabled.Equals(false))
                    return;

                var outputFileInfo = new FileInfo(Path.Combine(LogDirectory.FullName, filename));

                try
                {
                    // The file is reopened in append mode for each line, so the file's contents
                    // are complete after every call.
                    using (var outputStreamWriter = new StreamWriter(outputFileInfo.FullName, append: true))
                        outputStreamWriter.WriteLine(data);
                }
                catch (Exception exception)
                {
                    // Only the most recent failure text is kept; the flag itself is set once and
                    // never cleared.
                    this.criticalMessage = exception.ToString();
                    if (!criticalError)
                    {
                        criticalError = true;
                    }
                    
                }
            }
        }

        /// <summary>
        /// Deletes the main, socket and DorveroNet files in the current log directory; missing
        /// files are skipped.
        /// </summary>
        public void Reset()
        {
            var outputFileInfo = new FileInfo(Path.Combine(LogDirectory.FullName, this.OutputFileName));
            if (outputFileInfo.Exists)
                outputFileInfo.Delete();

            outputFileInfo = new FileInfo(Path.Combine(LogDirectory.FullName, this.SocketFileName));
            if (outputFileInfo.Exists)
                outputFileInfo.Delete();

            outputFileInfo = new FileInfo(Path.Combine(LogDirectory.FullName, this.DorveroNetFileName));
            if (outputFileInfo.Exists)
                outputFileInfo.Delete();
        }

        public void SocketMessage(MessageType messageType, byte[] buffer)
        {
            this.SocketMessage(messageType, buffer, this.SocketFileName);
        }

        /// <summary>
        /// Unlike Message, this method takes no lock and ignores the critical-error flag; it checks
        /// only Enabled.
        /// </summary>
        public void SocketMessage(MessageType messageType, byte[] buffer, string filename)
        {

            if (this.Enabled.Equals(false))
                return;

            var messageString = DorveroEncoding.ByteArrayToStr(buffer);
            var item = new byte[messageString.Length];

            var outputFileInfo = new FileInfo(Path.Combine(LogDirectory.FullName, filename));

            // With "/cook=" present, the limit becomes one past the next NUL after it, so bytes
            // after that segment are dropped. If no NUL follows, IndexOf gives -1 and the limit
            // becomes 0, so only the type header is written.
            var indexLimit = messageString.IndexOf("/cook=");

            if (indexLimit == -1) indexLimit = buffer.Length;
            else
            {
                indexLimit = messageString.IndexOf(Convert.ToChar(0), indexLimit) + 1;
            }

            int messageCount = 0;
            // Gives eleven attempts in all: the first attempt plus ten retries, each retry after a
            // 100 ms sleep. When an attempt fails with count already at 0, the loop gives up
            // silently.
            int count = 10;
            while (true)
            {
                try
                {
                    using (StreamWriter outputStreamWriter = new StreamWriter(outputFileInfo.FullName, append: true))
                    {
                        outputStreamWriter.WriteLine("\n#" + messageType.ToString());
                        // A buffer whose first byte is 42 is written whole after a "[]" prefix,
                        // with no splitting. An empty buffer throws here, and that exception is
                        // not caught.
                        if (buffer[0] == 42)
                        {
                            char[] description = DorveroEncoding.ByteArrayToChars(DorveroEncoding.StrToByteArray("[]"));
                            outputStreamWriter.Write(description, 0, description.Length);
                            char[] discrinotion = DorveroEncoding.ByteArrayToChars(buffer);
                            outputStreamWriter.WriteLine(discrinotion, 0, discrinotion.Length);

                        }
                        else
                        {
                            int i = 0;
                            // Bytes are collected into item until a NUL or the last allowed index.
                            // Example: bytes A,B,0,C with no "/cook=" give the lines "AB" and "C".
                            for (int index = 0; index < indexLimit; index++)
                            {
                                //Check the end of message
                                if (buffer[index] == 0 || index == indexLimit - 1)
                                {
                                    if (buffer[index] != 0)
                                    {
                                        item[i] = buffer[index];
                                        i++;
                                    }
                                    // Received segments get a three-digit index prefix such as
                                    // "[000]".
                                    if (messageType == MessageType.Receive)
                                    {
                                        char[] description = DorveroEncoding.ByteArrayToChars(DorveroEncoding.StrToByteArray("[" + messageCount.ToString("000") + "]"));
                                        outputStreamWriter.Write(description, 0, description.Length);
                                    }
                                    outputStreamWriter.WriteLine(DorveroEncoding.ByteArrayToChars(item), 0, i);
                                    // The index advances only after a segment whose first byte is
                                    // 40, so several lines can share one number.
                                    if (item[0] == 40) messageCount++;
                                    // A fresh buffer the size of the whole message is used for
                                    // each segment, so a single segment cannot overflow it.
                                    item = new byte[messageString.Length];
                                    i = 0;
                                }
                                else
                                {
                                    item[i] = buffer[index];
                                    i++;
                                }
                            }
                        }
                        outputStreamWriter.Dispose();
                        outputStreamWriter.Close();
                    }
                }
                catch (IOException)
                {
                    if (count <= 0) break;
                    count--;
                    Thread.Sleep(100);
                    continue;
                }
                break;
            }
        }

    }
}
