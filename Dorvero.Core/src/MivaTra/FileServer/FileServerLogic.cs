/*
 * Connects to a file server over TCP, logs in with a NUL-separated "/key=value" frame, and then
 * drives all further work from System.Timers timers. A socket-read timer peeks for incoming
 * frames, parses them into a pFile and reads the announced file body. A keep-alive timer sends
 * "/live" frames and reconnects when the last one went unanswered, an upload timer sends each file
 * in Folder.MeraindPath, and a merat timer loads ".meo" files from MeraudPath. Every frame starts
 * with a six-digit, zero-padded length and a NUL, and that length counts those seven characters
 * too. The timer handlers run on pool threads and coordinate through the shared State: the upload,
 * merat and socket-read handlers claim it with TrySetState under StateRoot and return it to Idle,
 * while Send and Receive share SocketRoot so only one socket call runs at a time.
 */
using Dorvero.Core.Constants;
using Dorvero.Core.Debugging;
using Dorvero.Core.Debugging.Library;
using Dorvero.Core.MivaTra.Library;
using Dorvero.Core.MivaTra.DorveroParameter.Library;
using System;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Timers;

namespace Dorvero.Core.MivaTra.FileServer
{
    using Library = Dorvero.Core.Constants.Library;

    /// <summary>
    /// One instance is used from several timer threads at once; State, CurrentTcpClient and the
    /// flags below are read and written from each of them, and only TrySetState and the socket
    /// calls take a lock.
    /// </summary>
    public class FileServerLogic
    {
        // Global Messages
        public event EventHandler<DocumentEventArgs> DocumentDeleted;
        public virtual void OnDocumentDeleted(string number)
        {
            DocumentDeleted?.Invoke(this, new DocumentEventArgs(number));
        }
        public event EventHandler<LogDataEventsArgs> LogAdded;
        public event EventHandler<LogDataEventsArgs> MessageAdded;
        public event EventHandler<StatusTextChangeEventArgs> StatusTextChange;
        public event EventHandler<StateChangeEventArgs> StateChange;
        public event EventHandler<FileRequestEndedEventArgs> FileRequestEnded;
        protected virtual void OnStatusTextChange(string text)
        {
            StatusTextChange?.Invoke(this, new StatusTextChangeEventArgs(text));
        }
        protected virtual void OnStateChange(FileServerState state)
        {
            StateChange?.Invoke(this, new StateChangeEventArgs(state));
        }
        protected virtual void OnFileRequestEnded(pFile file)
        {
            FileRequestEnded?.Invoke(this, new FileRequestEndedEventArgs(file));
        }
        public virtual void OnLogAdded(LogData logData)
        {
            LogAdded?.Invoke(this, new LogDataEventsArgs(logData));
        }
        public virtual void OnMessageAdded(LogData logData)
        {
            MessageAdded?.Invoke(this, new LogDataEventsArgs(logData));
        }

        public event EventHandler<MeoItemEventArgs> MeoItemLoaded;
        protected virtual void OnMeoItemLoaded(MeoItem item)
        {
            MeoItemLoaded?.Invoke(this, new MeoItemEventArgs(item));
        }

        public event EventHandler<MeoItemEventArgs> AttachedIsMissing;
        protected virtual void OnAttachedIsMissing(MeoItem item)
        {
            AttachedIsMissing?.Invoke(this, new MeoItemEventArgs(item));
        }

        public event EventHandler<MeoItemEventArgs> UpLoadDone;

        public virtual void OnUpLoadDone(MeoItem item)
        {
            UpLoadDone?.Invoke(this, new MeoItemEventArgs(item));
        }

        public SendFileColletion SendFileColletion { get; }
        public Library.DebuggingMode RunningMode
        {
            get
            {
                return _runningMode;
            }
        }
        public TcpClient CurrentTcpClient
        {
            get
            {
                return _currentTcpClient;
            }
            set
            {
                _currentTcpClient = value;
            }
        }
        public LanguageCollection Languages { get; }
        public string DomainName { get; private set; }
        /// <summary>
        /// Set to true by KeepAlive_Tick just before a keep-alive is sent and cleared when a
        /// "/live" entry arrives in FilterRequest, so a value still true on the next keep-alive
        /// tick means no reply came in between.
        /// </summary>
        public bool ConnectStatus { get; set; }
        public FileServerState State
        {
            get
            {
                return _state;
            }
        }
        public Library.HostServer HostServer
        {
            get
            {
                return _hostServer;
            }
            set
            {
                _hostServer = value;
            }
        }
        public string UserId
        {
            get
            {
                return _userId;
            }
            set
            {
                _userId = value;
            }
        }
        public bool SendKeepUpdate
        {
            get
            {
                return _sendKeepUpdate;
            }
            set
            {
                _sendKeepUpdate = value;
            }
        }

        /// <summary>
        /// The setter returns early when the text is unchanged, so StatusTextChange fires only on a
        /// real change; the same connect text assigned on every Login raises it once.
        /// </summary>
        public string StatusText
        {
            get
            {
                return _statusText;
            }

            set
            {
                if (_statusText == value)
                {
                    return;
                }
                _statusText = value;
                OnStatusTextChange(value);
            }
        }
        public MessageDataCollection MessageData { get; }
        public LogDataCollection LogData { get; }
        /// <summary>
        /// Shared log instance from Log.GetInstance; SocketMessage and Message write their
        /// Debug-mode output through it into its DorveroNetFileName file.
        /// </summary>
        private Log Debug { get; } = Log.GetInstance();
        #region Private Properties

        // Login/Keep Alive
        private byte[] LoginToken
        {
            // Built anew on every read, so Login's two reads produce two separate arrays that
            // carry the current UserId. The number given to D6 is the entry text length plus 7 for
            // the six digits and the NUL, so the prefix covers the whole frame.
            get
            {
                string message = string.Empty;
                message += "/nodi=1" + Convert.ToChar(0);
                message += "/user=" + UserId + Convert.ToChar(0);
                message += "/netv=" + 52 + Convert.ToChar(0);
                message += "/keep=1" + Convert.ToChar(0);
                return DorveroEncoding.StrToByteArray(string.Format("{0:D6}", message.Length + 7) + Convert.ToChar(0) + message);
            }
        }
        /// <summary>
        /// Created on first access with Enabled already true, so the first read starts it; every
        /// 30000 ms it runs KeepAlive_Tick on a pool thread, and the later Start calls in
        /// OpenSocket and Login only keep it enabled.
        /// </summary>
        private System.Timers.Timer KeepAliveTimer
        {
            get
            {
                if (_keepAliveTimer == null)
                {
                    _keepAliveTimer = new System.Timers.Timer
                    {
                        Interval = 30000,
                        Enabled = true
                    };
                    _keepAliveTimer.Elapsed += new ElapsedEventHandler(KeepAlive_Tick);
                }
                return _keepAliveTimer;
            }
        }


        /// <summary>
        /// Same lazy pattern; every 30 seconds it calls DoUpdateFile, which does nothing until a
        /// client exists and State is Idle.
        /// </summary>
        private System.Timers.Timer UploadTimer
        {
            get
            {
                if (_uploadTimer == null)
                {
                    _uploadTimer = new System.Timers.Timer
                    {
                        Interval = 30000,
                        Enabled = true
                    };
                    _uploadTimer.Elapsed += new ElapsedEventHandler(UploadTimer_Tick);
                }
                return _uploadTimer;
            }
        }

        /// <summary>
        /// Created enabled on first read with a one-second interval and exposed publicly; the
        /// constructor starts it.
        /// </summary>
        public System.Timers.Timer GhostTimer
        {
            get
            {
                if (_ghostTimer == null)
                {
                    _ghostTimer = new System.Timers.Timer
                    {
                        Interval = 1000,
                        Enabled = true
                    };
                }
                return _ghostTimer;
            }
        }

        // Merat Timer
        private System.Timers.Timer MeratTimer
        {
            // Every 5 seconds it runs MeratTimer_Elapsed, which only acts while State is Idle.
            get
            {
                if (_meratTimer == null)
                {
                    _meratTimer = new System.Timers.Timer
                    {
                        Interval = 5000,
                        Enabled = true
                    };
                    _meratTimer.Elapsed += new ElapsedEventHandler(MeratTimer_Elapsed);
                }
                return _meratTimer;
            }
        }
        // Socket Read Timer
        private System.Timers.Timer SocketReadTimer
        {
            // Unlike the other timers it is created disabled, so reading starts only once
            // OpenSocket calls Start after a TcpClient exists; from then on it polls once a
            // second.
            get
            {
                if (_socketReadTimer == null)
                {
                    _socketReadTimer = new System.Timers.Timer
                    {
                        Interval = 1000,
                        Enabled = false
                    };
                    _socketReadTimer.Elapsed += new ElapsedEventHandler(SocketRead_Tick);
                }
                return _socketReadTimer;
            }
        }

        /// <summary>
        /// Resolves to a "host,port" folder under Folder.MeraghostPath, for example "srv,4000" for
        /// Hostname "srv" and Port 4000; the folder is created on each read if it is missing.
        /// </summary>
        public DirectoryInfo GhostPath
        {
            get
            {
                DirectoryInfo directory = new DirectoryInfo(Path.Combine(Folder.MeraghostPath.FullName, string.Format("{0},{1}", HostServer.Hostname, HostServer.Port)));
                if (!directory.Exists)
                {
                    directory.Create();
                }
                return directory;
            }
        }
        /// <summary>
        /// DomainName comes from a "/dom" entry sent by the server. The domain subfolder is used
        /// only when IsInsideFolder confirms it resolves below Folder.MeraudPath; a DomainName such
        /// as "..\other", or a rooted path that Path.Combine returns unchanged, falls back to the
        /// base folder. Whichever folder is chosen is created if missing.
        /// </summary>
        public DirectoryInfo MeraudPath
        {
            get
            {
                DirectoryInfo directory = Folder.MeraudPath;
                if (!string.IsNullOrEmpty(DomainName))
                {
                    DirectoryInfo domainDirectory = new DirectoryInfo(Path.Combine(Folder.MeraudPath.FullName, DomainName));
                    if (IsInsideFolder(Folder.MeraudPath.FullName, domainDirectory.FullName))
                    {
                        directory = domainDirectory;
                    }
                }
                if (!directory.Exists)
                {
                    directory.Create();
                }
                return directory;
            }
        }
        /// <summary>
        /// Both paths are normalised with GetFullPath, trailing separators are trimmed and exactly
        /// one is appended, so "C:\data2\" does not count as inside "C:\data\" while "C:\data\x\"
        /// does. The base folder itself also passes, and case is ignored.
        /// </summary>
        private static bool IsInsideFolder(string baseFullName, string fullName)
        {
            string basePath = Path.GetFullPath(baseFullName).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            string path = Path.GetFullPath(fullName).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            return path.StartsWith(basePath, StringComparison.OrdinalIgnoreCase);
        }
        public ProcessedFilesCollction ProcessedFiles { get; }


        #endregion

        /// <summary>
        /// ImOnline sets 4 when it was 3 and 5 otherwise; a received "/live" entry sets 5 when it
        /// was 4 and 2 otherwise.
        /// </summary>
        public int WaitImOnline { get; set; }
        #region Constructors
        /// <summary>
        /// State starts at NoConnection, so the upload and merat timers started here skip every
        /// tick until ChangeServer opens a socket and Login sets Idle; the keep-alive and
        /// socket-read timers are first started by OpenSocket.
        /// </summary>
        public FileServerLogic(Library.DebuggingMode runningMode)
        {
            _statusText = "Listening...";
            LogData = new LogDataCollection(this);
            MessageData = new MessageDataCollection(this);
            Languages = new LanguageCollection();
            _runningMode = runningMode;
            _state = FileServerState.NoConnection;
            _sendKeepUpdate = false;
            SendFileColletion = new SendFileColletion();
            ProcessedFiles = new ProcessedFilesCollction();
            // Sent in Message mode, so the startup line lands in LogData as a note.
            Message(Library.DebuggingMode.Message, "Listening: " + DateTime.Now.ToLongDateString() + " " + DateTime.Now.ToShortTimeString());
            GhostTimer.Start();
            UploadTimer.Start();
            MeratTimer.Start();
        }
        #endregion

        #region Private Methods

        private void UploadTimer_Tick(object sender, ElapsedEventArgs e)
        {
            // Idle is passed as the state to restore once the upload pass ends.
            DoUpdateFile();
        }

        /// <summary>
        /// Runs only in Idle, with a host set and after the server has sent "/keep", which sets
        /// SendKeepUpdate. If ConnectStatus is still true from the previous tick, no "/live" reply
        /// arrived, so it reconnects first and ignores a failed reconnect. Login then clears
        /// SendKeepUpdate, but this tick still sends a keep-alive with status 1 and sets
        /// ConnectStatus to wait for the next reply.
        /// </summary>
        private void KeepAlive_Tick(object sender, ElapsedEventArgs e)
        {
            if (State != FileServerState.Idle)
            {
                return;
            }
            if (HostServer == null || SendKeepUpdate.Equals(false))
            {
                return;
            }
            // A host without a file-server port skips the reconnect; the ConnectStatus writes
            // around ReConnect end in false, and the line after the block sets it true again
            // before sending.
            if (ConnectStatus.Equals(true) && HostServer.FileServerPort > 0)
            {
                ConnectStatus = true;
                try
                {
                    ReConnect();
                }
                catch (NoConnectionException)
                {
                }
                ConnectStatus = false;
            }
            ConnectStatus = true;
            SendKeepAlive(1);
        }
        // Merat.
        private void MeratTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Skips unless Idle, then claims Searching atomically, so a socket read or upload
            // trying TrySetState at the same moment fails instead of also leaving Idle.
            if (State != FileServerState.Idle)
            {
                return;
            }
            if (!TrySetState(FileServerState.Searching, FileServerState.Idle))
            {
                return;
            }

            // Only names starting with "merat" are listed, and the loop keeps just those ending in
            // ".meo", so "merat1.meo" is imported while "merat1.tmp" is skipped.
            FileInfo[] files = MeraudPath.GetFiles("merat*");

            // Importing is not Idle, so the other handlers stay out until the final SetState(Idle)
            // after the loop.
            SetState(FileServerState.Importing);
            foreach (FileInfo file in files)
            {
                // ImportRoot is taken per file, so one MeoItem is built and announced at a time;
                // an item whose attachment is missing raises AttachedIsMissing instead of
                // MeoItemLoaded, never both.
                lock (ImportRoot)
                {
                    if (file.Extension != ".meo")
                    {
                        continue;
                    }
                    MeoItem meoItem = new MeoItem(this, file.FullName);
                    SetFileImportMessage("Searching", meoItem);
                    if (meoItem.AttachedIsMissing)
                    {
                        OnAttachedIsMissing(meoItem);
                        continue;
                    }
                    OnMeoItemLoaded(meoItem);
                }
            }
            SetState(FileServerState.Idle);
        }

        /// <summary>
        /// Starts from Idle or Requesting, which is what Send leaves behind after a login or
        /// keep-alive. The six length characters are only peeked, so the full frame, length prefix
        /// included, is then read into a buffer of exactly the announced size. Every early return
        /// and every swallowed exception still reaches the finally block, which puts State back to
        /// Idle.
        /// </summary>
        private void SocketRead_Tick(object sender, ElapsedEventArgs e)
        {
            if (!TrySetState(FileServerState.Reading, FileServerState.Idle, FileServerState.Requesting))
            {
                return;
            }
            try
            {
                if (CurrentTcpClient == null)
                {
                    return;
                }
                // Fewer than six waiting bytes means the length prefix is incomplete; the next
                // tick tries again.
                if (CurrentTcpClient.Available < 6)
                {
                    return;
                }
                SetState(FileServerState.Reading);

                byte[] cBuffer = new byte[6];
                CurrentTcpClient.Client.Receive(cBuffer, 6, SocketFlags.Peek);
                // GetReceiveSize returns -1 for an unparsable prefix; allocating an array of that
                // length throws OverflowException, which the catch below absorbs, ending the tick
                // with the peeked bytes still unread.
                byte[] cRecv = new byte[GetReceiveSize(cBuffer)];
                // Runs at most once: a successful Receive (0) breaks out to process the frame,
                // while a failure or timeout reconnects with the current state and ends the tick
                // either way.
                for (; ; )
                {
                    if (Receive(cRecv, 0, cRecv.Length, 10000) == 0)
                    {
                        break;
                    }
                    try
                    {
                        ReConnect(State);
                    }
                    catch (NoConnectionException nce)
                    {
                        Message(Library.DebuggingMode.Debug, "SocketRead_Tick.ReConnect (" + nce.Message + ")");
                        return;
                    }
                    return;
                }
                SocketMessage(Library.DebuggingMode.Debug, MessageType.Receive, cRecv);
                // FilterRequest turns the header entries into a pFile, and GetFileRequest then
                // reads the announced body, if any, from the same socket.
                GetFileRequest(FilterRequest(cRecv));
                Message(Library.DebuggingMode.Message, "Standby");
                return;
            }
            catch (NullReferenceException)
            {
            }
            catch (ArgumentNullException)
            { 
            }
            catch (OverflowException)
            { 
            }
            catch (ObjectDisposedException)
            {
            }
            catch (SocketException)
            {
            }
            finally
            {
                SetState(FileServerState.Idle);
            }
        }
        /// <summary>
        /// Reads the body only while State is still Reading. A "/live" entry with a status other
        /// than 1 makes FilterRequest send a reply, Send switches State to Requesting, and the body
        /// read is skipped. A "/size" of zero or less means a header-only frame.
        /// </summary>
        private void GetFileRequest(pFile file)
        {
            if (State != FileServerState.Reading)
            {
                return;
            }
            if (file.Size <= 0)
            {
                return;
            }
            byte[] cRecv = new byte[file.Size];
            // A failed or timed-out read abandons the file; nothing is assigned and no event is
            // raised.
            if (Receive(cRecv, 0, cRecv.Length, 10000) != 0)
            {
                return;
            }
            file.FileData = cRecv;
            // EndFile decides whether the file is complete; a status-3 keep-alive is sent after
            // every received body when keep-alive is enabled, and the events below follow only
            // when EndFile returned true.
            bool eof = file.EndFile();
            if (SendKeepUpdate)
            {
                SendKeepAlive(3);
            }
            if (!eof)
            {
                return;
            }
            // A single file raises FileRequestEnded once; a multi-file transfer raises it once per
            // file found in UnzipOutputDirectory, each as a new pFile built from the parent with
            // that file's name, extension and length.
            if (!file.MultiFiles)
            {
                MessageData.Add(new LogData(FileServerMessageType.Note, string.Format("{0} File recieved {1}{2} ({3})", DateTime.Now.ToString("HH:mm"), file.Name, file.Extension, file.Size)));
                OnFileRequestEnded(file);
                return;
            }
            foreach (FileInfo item in file.UnzipOutputDirectory.GetFiles())
            {
                pFile newFile = new pFile(file, item.Name, item.Extension)
                {
                    Size = item.Length
                };
                MessageData.Add(new LogData(FileServerMessageType.Note, string.Format("{0} File recieved {1}{2} ({3})", DateTime.Now.ToString("HH:mm"), newFile.Name, newFile.Extension, newFile.Size)));
                OnFileRequestEnded(newFile);
            }
        }
        /// <summary>
        /// The buffer is split on NUL; the leading six-digit length and any text not starting with
        /// '/' are skipped, and each remaining entry is split at the first '=' only, so "/mess=a=b"
        /// yields key "/mess" and value "a=b". File keys fill a new pFile tagged with "host,port",
        /// while "/keep", "/live" and "/dom" change this instance's connection state instead.
        /// </summary>
        private pFile FilterRequest(byte[] buffer)
        {
            string[] values = DorveroEncoding.ByteArrayToStr(buffer).Split(new char[1] { Convert.ToChar(0) });
            pFile file = new pFile(string.Format("{0},{1}", HostServer.Hostname, HostServer.Port));
            foreach (string value in values)
            {
                if (value.Length == 0)
                {
                    continue;
                }
                if (value[0] != '/')
                {
                    continue;
                }
                string[] arr = value.Split(new char[] { '=' }, 2);
                if (arr.Count() > 1)
                {
                    // Entries carrying a value are echoed into LogData; entries without '=' are
                    // not.
                    Message(Library.DebuggingMode.Message, value ?? "");
                }
                switch (arr[0])
                {
                    #region /keep
                    case "/keep":
                        Message(Library.DebuggingMode.Message, string.Format("{0}:{1} KeepAktiv", HostServer.Hostname, HostServer.FileServerPort));
                        SendKeepUpdate = true;
                        break;
                    #endregion
                    #region /live
                    case "/live":
                        // Clearing ConnectStatus tells the next KeepAlive_Tick that the server
                        // answered; status 1 needs no reply, and any other status is sent straight
                        // back.
                        int status = Functions.GetIntValue(arr[1], 0);
                        Message(Library.DebuggingMode.Message, string.Format("Keep Alive : SocketServer {0}", status));
                        ConnectStatus = false;
                        if (status != 1)
                        {
                            SendKeepAlive(status);
                        }
                        switch (WaitImOnline)
                        {
                            case 4:
                                WaitImOnline = 5;
                                break;
                            default:
                                WaitImOnline = 2;
                                break;
                        }
                        break;
                    #endregion
                    #region /file
                    case "/file":
                        file.File = arr[1];
                        break;
                    #endregion
                    #region /name
                    case "/name":
                        file.SetName(arr[1]);
                        break;
                    #endregion
                    #region /date
                    case "/date":
                        file.SetServerFileTimeStamp(arr[1]);
                        break;
                    #endregion
                    #region /size
                    case "/size":
                        file.Size = Functions.GetIntValue(arr[1], 0);
                        break;
                    #endregion
                    #region /recy
                    case "/recy":
                        file.RecycleFileName = Functions.GetIntValue(arr[1], 0);
                        break;
                    #endregion
                    #region /dom
                    case "/dom":
                        DomainName = arr[1];
                        break;
                    #endregion
                    #region /mess
                    case "/mess":
                        file.FsrMessage = arr[1];
                        // A single trailing newline is removed from the message, so "done\n"
                        // becomes "done"; the long message comes from Languages and does not
                        // depend on the received text.
                        if (file.FsrMessage.Length > 0 && file.FsrMessage[file.FsrMessage.Length - 1] == '\n')
                            file.FsrMessage = arr[1].Substring(0, arr[1].Length - 1);
                          file.FsrMessage = file.FsrMessage;
                          file.FsrLongMessage = Languages.GetString(502);
                        break;
                    #endregion
                    // Unknown keys only reach the debug log and are otherwise ignored.
                    default:
                        Message(Library.DebuggingMode.Debug, "FilterRequest switch(" + arr[0] + ")");
                        break;
                }
            }
            return file;
        }
        /// <summary>
        /// Reads the six-character length prefix. When the first character is a digit, all six
        /// characters parse directly, so "000015" gives 15. Otherwise the first character counts
        /// for its code minus 48 times 100000, which allows sizes above 999999: "A00010" gives (65
        /// - 48) * 100000 + 10 = 1700010. Returns -1 when the digits do not parse.
        /// </summary>
        private int GetReceiveSize(byte[] cBuffer)
        {
            string receiveText = DorveroEncoding.ByteArrayToStr(cBuffer);
            int receiveSize = 0;
            if (!Char.IsNumber(receiveText[0]))
            {
                receiveSize = (receiveText[0] - 48) * 100000;
                int size;
                if (!Int32.TryParse(receiveText.Substring(1, 5), out size))
                {
                    return -1;
                }
                receiveSize += size;
                return receiveSize;
            }
            if (!Int32.TryParse(receiveText.Substring(0, 6), out receiveSize))
            {
                return -1;
            }
            return receiveSize;
        }
        private void OpenSocket()
        {
            OpenSocket(HostServer, UserId);
        }
        /// <summary>
        /// OpenConnection is set before the arguments are checked, and HostServer and UserId are
        /// stored only after both checks pass. The TcpClient constructor connects synchronously,
        /// and the keep-alive and socket-read timers start only after it succeeds; a connect
        /// failure sets NoConnection and is rethrown wrapped in FileServerException.
        /// </summary>
        private void OpenSocket(Library.HostServer newHost, string userId)
        {
            SetState(FileServerState.OpenConnection);
            if (string.IsNullOrEmpty(userId))
            {
                throw new FileServerException("No UserId", new ArgumentNullException("UserId"));
            }
            HostServer = newHost ?? throw new FileServerException("No Server Host", new ArgumentNullException("Host"));
            UserId = userId;
            try
            {
                CurrentTcpClient = new TcpClient(HostServer.Hostname, HostServer.FileServerPort);
                KeepAliveTimer.Start();
                SocketReadTimer.Start();
            }
            catch (SocketException ex)
            {
                SetState(FileServerState.NoConnection);
                LogMessage(Library.DebuggingMode.Error, "SocketException " + ex.Message);
                throw new FileServerException("OpenSocket Error", ex);
            }
        }
        private void ReConnect()
        {
            ReConnect(FileServerState.Idle);
        }
        /// <summary>
        /// Closes the current client, then opens and logs in again, and on success Login sets the
        /// given state: Idle by default, or the reader's current state when called from
        /// SocketRead_Tick. Any FileServerException or NoConnectionException ends as NoConnection
        /// and a new NoConnectionException, which KeepAlive_Tick, SocketRead_Tick and UploadFile
        /// catch.
        /// </summary>
        private void ReConnect(FileServerState state)
        {
            SetState(FileServerState.ReConnection);
            LogMessage(Library.DebuggingMode.Message, string.Format("ReConnect {0}:{1} {2}", HostServer.Hostname, HostServer.FileServerPort, UserId));
            CloseSocket();
            try
            {
                OpenSocket();
                Login(state);
            }
            catch (FileServerException ex)
            {
                SetState(FileServerState.NoConnection);
                LogMessage(Library.DebuggingMode.Error, "ReConnect " + ex.Message);
                throw new NoConnectionException("ReConnect");
            }
            catch (NoConnectionException ncex)
            {
                SetState(FileServerState.NoConnection);
                LogMessage(Library.DebuggingMode.Error, "ReConnect " + ncex.Message);
                throw new NoConnectionException("ReConnect");
            }
        }
        private void Login()
        {
            Login(FileServerState.Idle);
        }
        /// <summary>
        /// The token goes out through SendMessage, which reconnects until a Send succeeds or
        /// ReConnect throws. SendKeepUpdate is then cleared, so keep-alives stay off until the
        /// server sends "/keep"; success ends with StatusText naming host and file-server port and
        /// State set to the requested value.
        /// </summary>
        private void Login(FileServerState state)
        {
            if (string.IsNullOrEmpty(UserId))
            {
                throw new FileServerException("No UserId", new ArgumentNullException("UserId"));
            }
            LogMessage(Library.DebuggingMode.Message, "Login " + UserId);
            SocketMessage(Library.DebuggingMode.Debug, MessageType.Send, LoginToken);

            SendMessage(LoginToken);
            SendKeepUpdate = false;
            if (CurrentTcpClient == null)
            {
                throw new FileServerException("CurrentTcpClient is null", new ArgumentNullException("CurrentTcpClient"));
            }
            KeepAliveTimer.Start();
            StatusText = string.Format("Connent to {0}:{1}", HostServer.Hostname, HostServer.FileServerPort);
            SetState(state);
        }

        #endregion

        #region Public Methods
        /// <summary>
        /// Does nothing when no client was ever opened. Otherwise it closes the client but keeps
        /// the reference, so CurrentTcpClient stays non-null and null checks such as DoUpdateFile's
        /// still see a client until OpenSocket replaces it.
        /// </summary>
        public void CloseSocket()
        {
            if (CurrentTcpClient == null)
            {
                return;
            }
            CurrentTcpClient.Close();
            SetState(FileServerState.NoConnection);
        }

        /// <summary>
        /// Retries the whole buffer from its start after every failed Send, reconnecting in
        /// between; it returns only on success, or lets ReConnect's NoConnectionException propagate
        /// to the caller.
        /// </summary>
        private void SendMessage(byte[] message)
        {
            while (true)
            {
                if (Send(message, 0, message.Length, 10000) == 0)
                {
                    break;
                }
                ReConnect();
            }
        }
        /// <summary>
        /// Returns 0 when all bytes went out, 1 for a socket error other than WouldBlock, IOPending
        /// or NoBufferSpaceAvailable or when there is no client, and 2 when the timeout in
        /// milliseconds passes. Those three errors are retried within the timeout, and partial
        /// sends continue from offset + sentBytes.
        /// </summary>
        private int Send(byte[] buffer, int offset, int size, int timeout)
        {
            lock (SocketRoot)
            {
                int tick = Environment.TickCount;
                int sentBytes = 0;
                do
                {
                    // With timeout 10000 and a start tick of 5000, sending stops with 2 once
                    // TickCount exceeds 15000; the check runs only between Send calls.
                    if (Environment.TickCount > tick + timeout)   // timeout ?
                    {
                        return 2;                                  // timeout-Fehler
                    }
                    try
                    {
                        sentBytes += CurrentTcpClient.Client.Send(buffer, offset + sentBytes, size - sentBytes, SocketFlags.None);
                    }
                    catch (SocketException se)
                    {
                        if (se.SocketErrorCode != SocketError.WouldBlock &&
                            se.SocketErrorCode != SocketError.IOPending &&
                            se.SocketErrorCode != SocketError.NoBufferSpaceAvailable)
                        {
                            return 1;
                        }
                    }
                    catch(ArgumentNullException)
                    {
                        return 1;
                    }
                    catch (NullReferenceException)
                    {
                        return 1;
                    }
                }
                while (sentBytes < size);    // alle Daten gesendet?                        
                // A completed send moves State to Requesting, except during an upload, so
                // UploadFile keeps its UpdateFile state; SocketRead_Tick also accepts Requesting
                // as a start state.
                if (State != FileServerState.UpdateFile)
                {
                    SetState(FileServerState.Requesting);
                }
                return 0;
            }
        }
        /// <summary>
        /// Same return codes as Send: 0 once size bytes have arrived, 1 when the peer closed the
        /// connection (Receive returned 0) or on a non-retryable socket error, and 2 on timeout.
        /// Unlike Send it leaves State unchanged.
        /// </summary>
        private int Receive(byte[] buffer, int offset, int size, int timeout)
        {
            lock (SocketRoot)
            {
                int tick = Environment.TickCount;
                int readBytes = 0;
                do
                {
                    if (Environment.TickCount > tick + timeout)   // timeout ?
                    {
                        return 2;                                  // timeout-Fehler
                    }
                    try
                    {
                        int received = CurrentTcpClient.Client.Receive(buffer, offset + readBytes, size - readBytes, SocketFlags.None);
                        if (received == 0 && size > 0)
                        {
                            return 1;
                        }
                        readBytes += received;
                    }
                    catch (SocketException se)
                    {
                        if (se.SocketErrorCode != SocketError.WouldBlock &&
                            se.SocketErrorCode != SocketError.IOPending &&
                            se.SocketErrorCode != SocketError.NoBufferSpaceAvailable)
                        {
                            return 1;  // anderer Socket-Fehler, Error!
                        }
                    }
                }
                while (readBytes < size);                          // bis alle Daten da sind
                return 0;                             // kein Fehler
            }
        }
        /// <summary>
        /// Builds a keep-alive frame: "/live=1" plus its NUL is 8 characters, plus 7 gives the
        /// prefix "000015", then a NUL and the entry.
        /// </summary>
        private byte[] SetFsrlive(int status)
        {
            string message = string.Empty;
            message += "/live=" + status + Convert.ToChar(0);
            return DorveroEncoding.StrToByteArray(string.Format("{0:D6}", message.Length + 7) + Convert.ToChar(0) + message);
        }
        /// <summary>
        /// Sends once and ignores the result, without SendMessage's reconnect loop; a successful
        /// send leaves State at Requesting unless an upload is running.
        /// </summary>
        private void SendKeepAlive(int status)
        {
            byte[] keepAlive = SetFsrlive(status);
            SocketMessage(Library.DebuggingMode.Debug, MessageType.Send, keepAlive);
            Message(Library.DebuggingMode.Message, string.Format("{0} Keep Alive Client({1})", DateTime.Now.ToString("HH:mm"), status));
            Send(keepAlive, 0, keepAlive.Length, 10000);
        }

        private void LogMessage(Library.DebuggingMode mode, string message)
        {
        }
        /// <summary>
        /// Writes the raw frame to the debug log only in Debug mode; other modes are dropped here.
        /// </summary>
        private void SocketMessage(Library.DebuggingMode mode, MessageType messageType, byte[] buffer)
        {
            if (mode != Library.DebuggingMode.Debug)
            {
                return;
            }
            Debug.SocketMessage(messageType, buffer, Debug.DorveroNetFileName);
        }

        /// <summary>
        /// Sends a keep-alive with the caller's status and then advances WaitImOnline.
        /// </summary>
        public void ImOnline(int status)
        {
            SendKeepAlive(status);
            switch (WaitImOnline)
            {
                case 3:
                    WaitImOnline = 4;
                    break;
                default:
                    WaitImOnline = 5;
                    break;
            }
        }
        /// <summary>
        /// Message mode goes into LogData as a note and Debug mode into the debug log file; any
        /// other mode is ignored.
        /// </summary>
        public void Message(Library.DebuggingMode mode, string message)
        {
            if (mode == Library.DebuggingMode.Message)
            {
                LogData.Add(new LogData(FileServerMessageType.Note, message));
            }
            if (mode == Library.DebuggingMode.Debug)
            {
                Debug.Message(message, Debug.DorveroNetFileName);
            }
        }
        public void SetFileImportMessage(string key, MeoItem item)
        {
            // Labels the item by EntryId and falls back to Subject when EntryId is null or empty.
            string text = string.IsNullOrEmpty(item.EntryId) ? item.Subject : item.EntryId;

            Message(Library.DebuggingMode.Message, key + ": " + text);
        }
        /// <summary>
        /// Sends one header frame and then the raw file bytes as a separate, unframed send whose
        /// length is announced only by "/size". Returns false without touching State when the file
        /// no longer exists, and returns false with State back at Idle when either send fails after
        /// reconnect attempts.
        /// </summary>
        public bool UploadFile(FileInfo @file)
        {
            if (!File.Exists(@file.FullName))
            {
                return false;
            }
            Message(Library.DebuggingMode.Debug, string.Format("Updateing {0} FileSize: {1}", @file.FullName, @file.Length));

            SetState(FileServerState.UpdateFile);
            long fileSize = @file.Length;
            // An empty file is announced with size 1 and sent below as a single zero byte, so the
            // header and the body length still agree.
            if (fileSize <= 0)
            {
                fileSize = 1;
            }
            string header = string.Empty;

            // Only the extension is lowercased, so "Report.PDF" becomes "Report.pdf".
            string filePath = string.Format("{0}{1}", @file.Name.Substring(0, @file.Name.Length - @file.Extension.Length), @file.Extension.ToLower());
            string filter = filePath;
            // A name containing "(Any)" after its first character splits into a document filter
            // and a file name: "Report(Any)Q1.PDF" becomes filePath "Q1.pdf" and filter
            // "Report.*". A name starting with "(Any)" has index 0 and is sent unchanged.
            if (@file.Name.IndexOf("(Any)") > 0)
            {
                string[] f = filePath.Replace("(Any)", "/").Split(new char[] { '/' });
                filePath = f.Last();
                filter = f.First() + ".*";
            }
            header += "/dir=docs" + Convert.ToChar(0);
            header += "/doc=" + filter + Convert.ToChar(0);
            header += "/file=" + filePath + Convert.ToChar(0);
            header += "/size=" + fileSize + Convert.ToChar(0);
            byte[] buffer = DorveroEncoding.StrToByteArray(string.Format("{0:D6}",header.Length + 7) + Convert.ToChar(0) + header);
            SocketMessage(Library.DebuggingMode.Debug, MessageType.Send, buffer);

            try
            {
                SendMessage(buffer);
            }
            catch (NoConnectionException ex)
            {
                Message(Library.DebuggingMode.Debug, ex.Message + " : UploadFile SendData Error");
                SetState(FileServerState.Idle);
                return false;
            }
            byte[] bufferFile = IO.ReadAllBytes(@file.FullName);
            if (bufferFile.Length == 0)
            {
                bufferFile = new byte[fileSize];
            }
            try
            {
                SendMessage(bufferFile);
            }
            catch (NoConnectionException ex)
            {
                Message(Library.DebuggingMode.Debug, ex.Message + " : UploadFile SendData(File) Error");
                SetState(FileServerState.Idle);
                return false;
            }

            MessageData.Add(new LogData(FileServerMessageType.Note, String.Format("{0} File Send {1} ({2})", DateTime.Now.ToString("HH:mm"), file.Name, fileSize)));
            SetState(FileServerState.Idle);
            return true;
        }
        /// <summary>
        /// Raises StateChange only on an actual change; unlike TrySetState it takes no lock and
        /// overwrites whatever state is current.
        /// </summary>
        public void SetState(FileServerState state)
        {
            if (_state != state)
            {
                OnStateChange(state);
            }
            _state = state;
        }
        /// <summary>
        /// Checks and sets the state under StateRoot, so two timer threads cannot both leave the
        /// same expected state; StateChange is raised after the lock is released.
        /// </summary>
        private bool TrySetState(FileServerState state, params FileServerState[] expected)
        {
            lock (StateRoot)
            {
                if (!expected.Contains(_state))
                {
                    return false;
                }
                _state = state;
            }
            OnStateChange(state);
            return true;
        }
        public void DoUpdateFile()
        {
            DoUpdateFile(FileServerState.Idle);
        }
        /// <summary>
        /// Returns early without a client or outside Idle, then claims UpdateFile. A file is
        /// skipped when it is itself ".wait" or ".deleted", or when a marker sits beside it, so
        /// "a.txt" waits while "a.txt.wait" exists. After a successful upload the file is deleted,
        /// or renamed to ".deleted" when deletion fails, so it is not sent again, and the given
        /// state is set at the end.
        /// </summary>
        public void DoUpdateFile(FileServerState state)
        {
            if (State != FileServerState.Idle)
            {
                return;
            }
            if (CurrentTcpClient == null)
            {
                return;
            }
            if (!TrySetState(FileServerState.UpdateFile, FileServerState.Idle))
            {
                return;
            }
            foreach (FileInfo item in Folder.MeraindPath.GetFiles())
            {
                if (item.Extension.ToLower() == ".wait") { continue; }
                if (item.Extension.ToLower() == ".deleted") { continue; }
                if (File.Exists(item.FullName + ".wait")) { continue; }
                if (!UploadFile(item))
                {
                    continue;
                }
                if (!IO.DeleteFile(item.FullName))
                {
                    IO.MoveFile(item.FullName, item.FullName + ".deleted");
                }
            }
            SetState(state);
        }
        /// <summary>
        /// Does nothing when the same host is already connected and State is not NoConnection.
        /// Otherwise it closes the old connection, opens and logs in on the new one, and updates
        /// the languages only after a successful login. Connection errors are swallowed and leave
        /// NoConnection, so the caller sees the outcome only through State and StateChange.
        /// </summary>
        public void ChangeServer(LanguageCollection languages, Library.HostServer newHost, string userId)
        {
            if ((newHost.Equals(HostServer)) && (CurrentTcpClient != null) && (State != FileServerState.NoConnection))
            {
                return;
            }
            LogMessage(Library.DebuggingMode.Message, string.Format("ChangeServer {0}:{1} {2}", newHost.Hostname, newHost.FileServerPort, userId));
            if (HostServer != null)
            {
                CloseSocket();
            }
            try
            {
                OpenSocket(newHost, userId);
                Login();
                Languages.Update(languages);
            }
            catch (FileServerException ex)
            {
                SetState(FileServerState.NoConnection);
                LogMessage(Library.DebuggingMode.Error, "ChangeServer " + ex.Message);
            }
            catch (NoConnectionException ncex)
            {
                SetState(FileServerState.NoConnection);
                LogMessage(Library.DebuggingMode.Error, "ChangeServer " + ncex.Message);
            }
        }
        #endregion

        #region Private Globals
        private TcpClient _currentTcpClient;
        private FileServerState _state;
        private System.Timers.Timer _keepAliveTimer;
        private System.Timers.Timer _socketReadTimer;
        private System.Timers.Timer _ghostTimer;
        private System.Timers.Timer _uploadTimer;
        private System.Timers.Timer _meratTimer;
        /// <summary>
        /// Serialises the per-file import work in MeratTimer_Elapsed.
        /// </summary>
        private readonly object ImportRoot = new object();
        /// <summary>
        /// Lets only one Send or Receive use the socket at a time.
        /// </summary>
        private readonly object SocketRoot = new object();
        /// <summary>
        /// Guards only the check-and-set in TrySetState.
        /// </summary>
        private readonly object StateRoot = new object();
        private Library.DebuggingMode _runningMode;
        private Library.HostServer _hostServer;
        private string _userId;
        private bool _sendKeepUpdate;
        private string _statusText;
        #endregion
    }
}
