using System;
using System.IO;
using System.Net.Sockets;
using System.Timers;
using Dorvero.Core.Config;
using Dorvero.Core.Constants;
using Dorvero.Core.Constants.Library;
using Dorvero.Core.Debugging;
using Dorvero.Core.MivaTra.Library;
using Dorvero.Core.MivaTra.DorveroParameter.Library;

namespace Dorvero.Core.MivaTra.FileServer
{
    public delegate void ImportLastFiles(FileInfo fileInfo);

    public class FileServerLogic
    {
        #region Field

        /// <summary>
        /// Created by OpenSocket from the host's Hostname and FileServerPort. CloseSocket closes it
        /// but leaves it in this field, so State being NoConnection, not a null check, is what
        /// keeps the timers from using a closed client.
        /// </summary>
        private TcpClient _currentTcpClient;
        /// <summary>
        /// Only SetState writes this, and SetState raises StateChange when the value differs. The
        /// timer handlers read it under timerSyncRoot to decide whether they may run, so each of
        /// them does work only from Idle, or from Idle or NoConnection for the keep-alive.
        /// </summary>
        private FileServerState _state;
        private System.Timers.Timer _keepAliveTimer;
        private System.Timers.Timer _socketReadTimer;
        private System.Timers.Timer _ghostTimer;
        private System.Timers.Timer _uploadTimer;

        /// <summary>
        /// Einhängen
        /// </summary>
        private System.Timers.Timer _meratTimer;
        /// <summary>
        /// Every timer handler and ChangeServer take this lock, so socket reads, uploads, imports,
        /// keep-alives and server switches never overlap. System.Timers.Timer raises Elapsed on
        /// pool threads, so ticks could otherwise run at the same time. It is public, so outside
        /// code can join the same order.
        /// </summary>
        public readonly object timerSyncRoot = new object();
        /// <summary>
        /// Taken around each .meo file while MeratTimer_Elapsed builds and raises its MeoItem.
        /// </summary>
        private readonly object ImportRoot = new object();

        private DebuggingMode _runningMode;
        private HostServer _hostServer;
        private string _userId;

        /// <summary>
        /// Der FileServer ist lebendig und im Keep Modus lt Doku über TCP.
        /// </summary>
        private bool _sendKeepUpdate;

        private string _statusText = "Listening...";

        /// <summary>
        /// Singleton debug log. Message and SocketMessage write to its DorveroNetFileName target
        /// only for DebuggingMode.Big.
        /// </summary>
        private Log Debug { get; } = Log.GetInstance();

        #endregion

        #region default constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="FileServerLogic"/> class.
        /// </summary>
        public FileServerLogic(DebuggingMode runningMode)
        {
            // The collections are built before any timer starts, because the timer handlers add to
            // LogData and MessageData and read Languages as soon as they fire.
            this.LogData = new LogDataCollection(this);
            this.MessageData = new MessageDataCollection(this);
            this.Languages = new LanguageCollection();

            this._runningMode = runningMode;
            this._state = FileServerState.NoConnection;
            this._sendKeepUpdate = false;

            this.SendFileColletion = new SendFileColletion();
            this.ProcessedFiles = new ProcessedFilesCollction();

            this.Message(DebuggingMode.Small, $"Temp Directory: {Folder.MerasavPath}");

            // Upload and Merat ticks begin right away. The keep-alive and socket-read timers start
            // only when OpenSocket connects. While the state is NoConnection, the upload, import
            // and read handlers return at once.
            this.GhostTimer.Start();
            this.UploadTimer.Start();

            this.MeratTimer.Start();
        }

        #endregion

        #region Event

        /// <summary>
        /// Raised by the public OnDocumentDeleted, so outside code triggers it with a document
        /// number.
        /// </summary>
        public event EventHandler<DocumentEventArgs> DocumentDeleted;

        /// <summary>
        /// Called when [document delete].
        /// </summary>
        public virtual void OnDocumentDeleted(string number)
        => DocumentDeleted?.Invoke(this, new DocumentEventArgs(number));

        public event EventHandler<LogDataEventsArgs> LogAdded;

        public event EventHandler<LogDataEventsArgs> MessageAdded;

        public event EventHandler<StatusTextChangeEventArgs> StatusTextChange;

        public event EventHandler<StateChangeEventArgs> StateChange;

        public event EventHandler<FileRequestEndedEventArgs> FileRequestEnded;

        /// <summary>
        /// Change StatusText
        /// </summary>
        /// <param name="text"></param>
        protected virtual void OnStatusTextChange(string text)
            => this.StatusTextChange?.Invoke(this, new StatusTextChangeEventArgs(text));

        /// <summary>
        /// Change FileServerlState
        /// </summary>
        /// <param name="state"></param>
        protected virtual void OnStateChange(FileServerState state)
            => this.StateChange?.Invoke(this, new StateChangeEventArgs(state));

        /// <summary>
        /// Raises FileRequestEnded
        /// </summary>
        /// <param name="file"></param>
        protected virtual void OnFileRequestEnded(pFile file)
            => this.FileRequestEnded?.Invoke(this, new FileRequestEndedEventArgs(file));

        /// <summary>
        /// Called when [log add], show in ListBox
        /// </summary>
        /// <param name="logData">The log data.</param>
        public virtual void OnLogAdded(LogData logData)
            => this.LogAdded?.Invoke(this, new LogDataEventsArgs(logData));

        /// <summary>
        /// Called when [message add], show in ListBox
        /// </summary>
        /// <param name="logData">The log data.</param>
        public virtual void OnMessageAdded(LogData logData)
            => this.MessageAdded?.Invoke(this, new LogDataEventsArgs(logData));


        public event EventHandler<MeoItemEventArgs> MeoItemLoaded;

        protected virtual void OnMeoItemLoaded(MeoItem item)
            => this.MeoItemLoaded?.Invoke(this, new MeoItemEventArgs(item));

        public event EventHandler<MeoItemEventArgs> AttachedIsMissing;

        protected virtual void OnAttachedIsMissing(MeoItem item)
            => this.AttachedIsMissing?.Invoke(this, new MeoItemEventArgs(item));

        public event EventHandler<MeoItemEventArgs> UpLoadDone;


        public virtual void OnUpLoadDone(MeoItem item)
            => this.UpLoadDone?.Invoke(this, new MeoItemEventArgs(item));
        #endregion

        #region Method

        #region private pFile FilterRequest(ref byte[] buffer)
        /// <summary>
        /// Parses one inbound frame, which is NUL-separated "/key=value" fields. Connection-level
        /// keys (/keep, /live, /dom) change this object's state right away. File keys fill a new
        /// pFile tagged "host,port" from HostServer.Port. Fragments that do not start with '/' are
        /// skipped; this includes the six-digit length header at the front of every frame.
        /// </summary>
        private pFile FilterRequest(byte[] buffer)
        {
            string[] sBuffer = DorveroEncoding.ByteArrayToStr(buffer).Split(Convert.ToChar(0));

            pFile requestFile = new pFile(string.Format("{0},{1}", HostServer.Hostname, HostServer.Port));

            foreach (string tmp in sBuffer)
            {
                if (tmp.Length == 0 || tmp[0] != '/')
                {
                    continue;
                }

                // Only parm[0] and parm[1] are read, so for "/name=a=b" the name is "a".
                string[] parm = tmp.Split('=');

                int size;

                switch (parm[0])
                {
                    case "/keep":
                        this.Message(DebuggingMode.Small, $"{HostServer.Hostname}:{HostServer.FileServerPort} KeepAktiv");
                        // The server confirmed keep mode. KeepAlive_Tick sends nothing until this
                        // flag is true, and Login clears it again.
                        this.SendKeepUpdate = true;
                        continue;

                    case "/live":
                        size = Functions.GetIntValue(parm[1], 0);

                        this.Message(DebuggingMode.Small, $"Keep Alive : SocketServer {size}");
                        // A /live reply clears ConnectStatus. KeepAlive_Tick sets it back to true
                        // before each ping, so a flag still true at the next tick means no /live
                        // arrived in between.
                        this.ConnectStatus = false;

                        // Status 1 is the client's own ping as sent by KeepAlive_Tick, so it is
                        // not echoed. Any other status is answered with the same value.
                        if (size != 1)
                            this.SendKeepAlive(size);

                        // WaitImOnline moves with ImOnline: ImOnline turns 3 into 4, and this
                        // reply turns 4 into 5. Otherwise ImOnline sets 5 and this sets 2.
                        if (this.WaitImOnline == 4)
                            this.WaitImOnline = 5;
                        else
                            this.WaitImOnline = 2;
                        continue;

                    case "/file":
                        requestFile.File = parm[1];
                        continue;

                    case "/name":
                        requestFile.SetName(parm[1]);
                        continue;

                    case "/date":
                        requestFile.SetServerFileTimeStamp(parm[1]);
                        continue;

                    case "/size":
                        requestFile.Size = Functions.GetIntValue(parm[1], 0);
                        continue;

                    case "/recy":
                        requestFile.RecycleFileName = Functions.GetIntValue(parm[1], 0);
                        continue;

                    case "/dom":
                        this.DomainName = parm[1];
                        continue;

                    case "/mess":
                        requestFile.FsrMessage = parm[1];

                        // Drops a single trailing line feed, so "text\n" is stored as "text".
                        if (requestFile.FsrMessage[requestFile.FsrMessage.Length - 1] == '\n')
                            requestFile.FsrMessage = parm[1].Substring(0, parm[1].Length - 1);

                        requestFile.FsrMessage = requestFile.FsrMessage;
                        requestFile.FsrLongMessage = this.Languages.GetString(502);
                        continue;

                    default:
                        this.Message(DebuggingMode.Big, "FilterRequest switch(" + parm[0] + ")");
                        continue;
                }
            }

            return requestFile;
        }
        #endregion

        /// <summary>
        /// Die Läng im Protokoll ist die ersten 6 Zeichen im Server Accept
        /// Falls nur 6 Zeichen Länge Accept muss im die letzten fünf :Zeichen einegelesen werden
        /// </summary>
        /// <param name="cBuffer"></param>
        /// <returns></returns>
        private int GetReceiveSize(byte[] cBuffer)
        {
            string tmp = DorveroEncoding.ByteArrayToStr(cBuffer);

            int nBuffer = 0;
            bool OK = false;

            // char.IsNumber checks the first character only, so the six-digit branch parses
            // characters 0 to 5 and the other branch parses characters 1 to 5.
            if (!char.IsNumber(tmp[0]))
            {
                nBuffer = tmp[0] - 48;
                nBuffer = nBuffer * 100000;
                OK = int.TryParse(tmp.Substring(1, 5), out int motherOut);
                if (!OK)
                    return -1;

                nBuffer = nBuffer + motherOut;

                return nBuffer;
            }
            else
            {
                OK = int.TryParse(tmp.Substring(0, 6), out nBuffer);
                if (!OK)
                    return -1;
                return nBuffer;
            }
        }

        /// <summary>
        /// Opens the socket.
        /// </summary>
        private void OpenSocket()
        => this.OpenSocket(this.HostServer, this.UserId);

        /// <summary>
        /// Sets the state to OpenConnection and checks userId and newHost before connecting.
        /// HostServer and UserId are stored before the connect, so ReConnect can retry the same
        /// target after a failure. The TcpClient constructor connects synchronously.
        /// </summary>
        private void OpenSocket(HostServer newHost, string userId)
        {
            this.SetState(FileServerState.OpenConnection);

            if (string.IsNullOrEmpty(userId))
                throw new FileServerException("No UserId", new ArgumentNullException("UserId"));

            this.HostServer = (newHost is null) ? throw new FileServerException("No Server Host", new ArgumentNullException("Host")) : (HostServer)newHost;
            this.UserId = userId;

            try
            {
                this.CurrentTcpClient = new TcpClient(this.HostServer.Hostname, this.HostServer.FileServerPort);

                // The first access to KeepAliveTimer creates it already enabled, so keep-alive
                // pings begin only after the first successful connect.
                this.KeepAliveTimer.Start();
                this.SocketReadTimer.Start();
            }
            catch (SocketException e)
            {
                this.SetState(FileServerState.NoConnection);
                this.LogMessage(DebuggingMode.Error, "SocketException " + e.Message);
                // A SocketException is reported as FileServerException, which ReConnect and
                // ChangeServer catch.
                throw new FileServerException("OpenSocket Error", e);
            }
        }

        /// <summary>
        /// ReConnect ohne Feedback
        /// </summary>
        private void ReConnect()
        => this.ReConnect(FileServerState.Idle);

        /// <summary>
        /// Rebuilds the connection from the stored HostServer and UserId: close, open, then Login
        /// into the given state. Every failure is logged and raised again as NoConnectionException,
        /// so callers handle a single exception type.
        /// </summary>
        private void ReConnect(FileServerState state)
        {
            this.SetState(FileServerState.ReConnection);
            this.LogMessage(DebuggingMode.Small, Functions.GetFormatString("ReConnect {0}:{1} {2}", this.HostServer.Hostname, this.HostServer.FileServerPort, this.UserId));
            this.CloseSocket();

            try
            {
                this.OpenSocket();
                this.Login(state);
            }
            catch (FileServerException e)
            {
                this.SetState(FileServerState.NoConnection);
                this.LogMessage(DebuggingMode.Error, "ReConnect " + e.Message);
                throw new NoConnectionException("ReConnect");
            }
            catch (NoConnectionException e)
            {
                this.SetState(FileServerState.NoConnection);
                this.LogMessage(DebuggingMode.Error, "ReConnect " + e.Message);
                throw new NoConnectionException("ReConnect");
            }
        }

        /// <summary>
        /// Login
        /// </summary>
        private void Login()
        => this.Login(FileServerState.Idle);

        /// <summary>
        /// Sends LoginToken through SendMessage. If that send fails, SendMessage reconnects and
        /// retries until it succeeds or a NoConnectionException escapes. After login the state
        /// becomes the given value, so callers such as SocketRead_Tick can resume in their own
        /// state.
        /// </summary>
        private void Login(FileServerState state)
        {
            if (string.IsNullOrEmpty(this.UserId))
                throw new FileServerException("No UserId", new ArgumentNullException("UserId"));

            this.LogMessage(DebuggingMode.Small, "Login " + this.UserId);
            this.SocketMessage(DebuggingMode.Big, MessageType.Out, this.LoginToken);

            this.SendMessage(this.LoginToken);
            // Keep mode has to be confirmed again by a /keep field after each login, so
            // keep-alives stop until the server answers.
            this.SendKeepUpdate = false;

            if (this.CurrentTcpClient is null)
                throw new FileServerException("CurrentTcpClient is null", new ArgumentNullException("CurrentTcpClient"));

            this.KeepAliveTimer.Start();

            this.StatusText = Functions.GetFormatString("Connent to {0}:{1}", this.HostServer.Hostname, this.HostServer.FileServerPort);

            this.SetState(state);
        }

        /// <summary>
        /// Closes the socket.
        /// </summary>
        public void CloseSocket()
        {
            if (this.CurrentTcpClient is null) return;

            this.CurrentTcpClient.Close();
            this.SetState(FileServerState.NoConnection);
        }

        #region private void SendMessage(ref byte[] Message)

        /// <summary>
        /// Retries the whole message from offset 0 after each failed Send. A reconnect re-sends the
        /// login token first, and a NoConnectionException from ReConnect ends the loop and reaches
        /// the caller.
        /// </summary>
        private void SendMessage(byte[] message)
        {
            while (true)
            {
                int send = this.Send(message, 0, message.Length, 10000);
                if (send != 0)
                {
                    this.ReConnect();
                    continue;
                }

                return;
            }
        }

        #endregion

        #region private int Send

       /// <summary>
       /// Sends the buffer within the timeout.
       /// </summary>
        private int Send(byte[] buffer, int offset, int size, int timeout)
        {
            int startTickCount = Environment.TickCount;
            int num = 0;
            do
            {
                if (Environment.TickCount > startTickCount + timeout)
                    return 2; // Pain Recive

                try
                {
                    // Socket.Send can send only part of the buffer, so num moves the offset
                    // forward and shrinks the remainder on each pass.
                    num += this.CurrentTcpClient.Client.Send(buffer, offset + num, size - num, SocketFlags.None);
                }
                catch (SocketException ex)
                {
                    if (ex.SocketErrorCode != SocketError.WouldBlock && ex.SocketErrorCode != SocketError.IOPending && ex.SocketErrorCode != SocketError.NoBufferSpaceAvailable)
                    {
                        return 1; // Socket in error state
                    }
                }
                catch (ArgumentNullException)
                {
                    return 1; // Socket in error state
                }
                catch (NullReferenceException)
                {
                    return 1; // Socket in error state
                }
            }
            while (num < size);


            return 0;
        }
        #endregion

        #region private int Receive
        /// <summary>
        /// Receives the specified timeout.
        /// </summary>
        /// <param name="buffer">The Buffer to receive.</param>
        /// <param name="offset">The Offset to receive.</param>
        /// <param name="size">The size of the receive.</param>
        /// <param name="timeout">The Timeout to receive</param>
        /// <returns> 2 Pain /
        ///           1 Socket in error State /
        ///           0  OK</returns>
        private int Receive(byte[] buffer, int offset, int size, int timeout)
        {
            int startTickCount = Environment.TickCount;
            int num = 0;
            do
            {
                if (Environment.TickCount > startTickCount + timeout)
                    return 2; // Pain Recive

                try
                {
                    // Fills buffer[offset..offset+size) across several partial reads. The return
                    // codes match Send.
                    num += this.CurrentTcpClient.Client.Receive(buffer, offset + num, size - num, SocketFlags.None);
                }
                catch (SocketException ex)
                {
                    if (ex.SocketErrorCode != SocketError.WouldBlock && ex.SocketErrorCode != SocketError.IOPending && ex.SocketErrorCode != SocketError.NoBufferSpaceAvailable)
                    {
                        return 1; // Socket in error state
                    }
                }
            }
            while (num < size);


            return 0;
        }

        #endregion

        /// <summary>
        /// Frames a keep-alive. The header is the six-digit total length plus a NUL, then the
        /// fields. Example: status 1 gives "/live=1\0", which is 8 characters. 8 + 7 = 15, so the
        /// header is "000015" and the frame is 15 characters long. The 7 covers the six digits and
        /// their NUL.
        /// </summary>
        private byte[] SetFsrlive(int status)
        {
            string inBuffer = string.Empty;
            inBuffer += "/live=" + status + Convert.ToChar(0);

            string send = Functions.GetFormatString("{0:D6}", (inBuffer.Length + 7)) + Convert.ToChar(0) + inBuffer;
            return DorveroEncoding.StrToByteArray(send);
        }

        private void SendKeepAlive(int status)
        {
            byte[] live = this.SetFsrlive(status);

            this.SocketMessage(DebuggingMode.Big, MessageType.Out, live);
            this.Message(DebuggingMode.Small, Functions.GetFormatString("{0} Keep Alive Client({1})", DateTime.Now.ToString("HH:mm"), status));

            // Send's return code is ignored here, so a failed ping does not reconnect.
            // KeepAlive_Tick finds out through ConnectStatus instead.
            this.Send(live, 0, live.Length, 10000);
        }

        #region Debugging

        private void LogMessage(DebuggingMode mode, string message)
        {
        }

        /// <summary>
        /// Traces raw frames only for DebuggingMode.Big; every other mode returns without logging.
        /// </summary>
        private void SocketMessage(DebuggingMode mode, MessageType messageType, byte[] buffer)
        {
            if (mode != DebuggingMode.Big)
                return;

            this.Debug.SocketMessage(messageType, buffer, this.Debug.DorveroNetFileName);
        }

        /// <summary>
        /// Sends the given status as a keep-alive and moves WaitImOnline: 3 becomes 4, and anything
        /// else becomes 5. The /live handler in FilterRequest moves it further.
        /// </summary>
        public void ImOnline(int status)
        {
            this.SendKeepAlive(status);
            if (this.WaitImOnline == 3)
                this.WaitImOnline = 4;
            else
                this.WaitImOnline = 5;
        }

        /// <summary>
        /// Small messages go to LogData, which the UI shows through LogAdded. Big messages go to
        /// the debug file. Any other mode is dropped.
        /// </summary>
        public void Message(DebuggingMode mode, string message)
        {
            // DebuggingMode.Small = 2 ist der Sinn der LogData
            if (mode == DebuggingMode.Small)
                this.LogData.Add(new LogData(FileServerMessageType.Note, message));

            if (mode == DebuggingMode.Big)
                this.Debug.Message(message, this.Debug.DorveroNetFileName);
        }

        public void SetFileImportMessage(string key, MeoItem item)
        {
            // Uses the item's EntryId, or its Subject when EntryId is empty.
            string desc = string.IsNullOrEmpty(item.EntryId) ? item.Subject : item.EntryId;
            this.Message(DebuggingMode.Small, key + ": " + desc);
        }
        #endregion

        /// <summary>
        /// Uploads the file.
        /// </summary>
        /// <param name="file">The file.</param>
        /// <returns>Upload ok</returns>
        public bool UploadFile(FileInfo file)
        {
            if (!File.Exists(file.FullName))
                return false;

            this.Message(DebuggingMode.Big, Functions.GetFormatString("Updateing {0} FileSize: {1}", file.FullName, file.Length));

            this.SetState(FileServerState.UpdateFile);

            long filesize = file.Length;

            // An empty file is announced with size 1, and one zero byte is sent below so the byte
            // count matches the header.
            if (filesize <= 0)
                filesize = 1;

            string inBuffer = string.Empty;
            // Lowercases the extension only. Example: "Report.PDF" is sent as "Report.pdf".
            string docFile = string.Format("{0}{1}", file.Name.Substring(0, file.Name.Length - file.Extension.Length), file.Extension.ToLower());

            inBuffer += "/dir=docs" + Convert.ToChar(0);
            inBuffer += "/doc=" + docFile + Convert.ToChar(0);
            inBuffer += "/file=" + docFile + Convert.ToChar(0);
            inBuffer += "/size=" + filesize + Convert.ToChar(0);

            // The length header is built as in SetFsrlive: fields length + 7, padded to six
            // digits.
            string send = Functions.GetFormatString("{0:D6}", (inBuffer.Length + 7)) + Convert.ToChar(0) + inBuffer;

            byte[] sendHead = DorveroEncoding.StrToByteArray(send);

            this.SocketMessage(DebuggingMode.Big, MessageType.Out, sendHead);

            try
            {
                this.SendMessage(sendHead);
            }
            catch (NoConnectionException e)
            {
                this.Message(DebuggingMode.Big, e.Message + " : UploadFile SendData Error");
                this.SetState(FileServerState.Idle);
                return false;
            }

            byte[] sendData = IO.ReadAllBytes(file.FullName);
            if (sendData.Length == 0)
                sendData = new byte[1];

            try
            {
                this.SendMessage(sendData);
            }
            catch (NoConnectionException e)
            {
                this.Message(DebuggingMode.Big, e.Message + " : UploadFile SendData(File) Error");
                this.SetState(FileServerState.Idle);
                return false;
            }

            this.MessageData.Add(new LogData(FileServerMessageType.Note, Functions.GetFormatString("{0} File Send {1} ({2})", DateTime.Now.ToString("HH:mm"), file.Name, filesize)));
            this.SetState(FileServerState.Idle);
            return true;
        }

        #endregion

        public void SetState(FileServerState state)
        {
            // StateChange fires before _state is assigned, so handlers reading State during the
            // event still see the old value. Setting the current state again raises nothing.
            if (this._state != state)
                this.OnStateChange(state);

            this._state = state;
        }

        public void DoUpdateFile()
        => DoUpdateFile(FileServerState.Idle);

        /// <summary>
        /// Uploads every file in MeraindPath while holding timerSyncRoot. It runs only from Idle
        /// with a client present. Each uploaded file is deleted. A failed upload leaves the file in
        /// place for the next tick. At the end the state is set to the given value.
        /// </summary>
        public void DoUpdateFile(FileServerState state)
        {

            lock (timerSyncRoot)
            {
                // Reading, importing or a reconnect in progress leaves this tick out; UploadTimer
                // retries in 30 seconds.
                if (this.State != FileServerState.Idle)
                    return;

                if (this.CurrentTcpClient is null)
                    return;

                this.SetState(FileServerState.UpdateFile);

                FileInfo[] mm = Dorvero.Core.Constants.Folder.MeraindPath.GetFiles();
                foreach (FileInfo file in mm)
                {
                    // A ".wait" file is a marker, and a file with a sibling "<name>.wait" is held
                    // back. Example: while "a.doc.wait" exists, "a.doc" is not uploaded.
                    if (file.Extension.ToLower() == ".wait")
                    {
                        continue;
                    }

                    if (File.Exists(file.FullName + ".wait"))
                    {
                        continue;
                    }

                    if (!this.UploadFile(file))
                    {
                        continue;
                    }

                    // Each successful UploadFile resets the state to Idle, but the lock is still
                    // held, so no other timer handler can start until this loop ends.
                    File.Delete(file.FullName);
                }

                this.SetState(state);
            }
        }

        /// <summary>
        /// Changes the sever.
        /// </summary>
        /// <param name="newHost">The new host.</param>
        /// <param name="userId">The user id.</param>
        public void ChangeServer(LanguageCollection languages, HostServer newHost, string userId)
        {
            if (newHost.Equals(this.HostServer) && this.CurrentTcpClient != null && this.State != FileServerState.NoConnection)
                return;

            this.LogMessage(DebuggingMode.Small, Functions.GetFormatString("ChangeServer {0}:{1} {2}", newHost.Hostname, newHost.FileServerPort, userId));

            lock (this.timerSyncRoot)
            {
                if (this.HostServer != null)
                    this.CloseSocket();

                try
                {
                    this.OpenSocket(newHost, userId);
                    this.Login();
                    // This runs only after a successful login, so the language texts are not
                    // copied when the connection fails.
                    this.Languages.Update(languages);
                }
                catch (FileServerException e)
                {
                    this.SetState(FileServerState.NoConnection);
                    this.LogMessage(DebuggingMode.Error, "ChangeServer " + e.Message);
                }
                catch (NoConnectionException e)
                {
                    this.SetState(FileServerState.NoConnection);
                    this.LogMessage(DebuggingMode.Error, "ChangeServer " + e.Message);
                }
            }
        }

        #region Property

        public SendFileColletion SendFileColletion { get; }

       /// <summary>
       /// Gets the running mode.
       /// </summary>
        public DebuggingMode RunningMode => _runningMode;

        public TcpClient CurrentTcpClient
        {
            get { return _currentTcpClient; }
            set { _currentTcpClient = value; }
        }

        public LanguageCollection Languages { get; }

        /// <summary>
        /// Set only by a /dom field from the server. MeraudPath uses it as a subfolder name.
        /// </summary>
        public string DomainName { get; private set; }

        /// <summary>
        /// Shared by KeepAlive_Tick and the /live handler to detect a missing reply; see
        /// FilterRequest.
        /// </summary>
        public bool ConnectStatus { get; set; }

        public FileServerState State => _state;

        public HostServer HostServer
        {
            get { return _hostServer; }
            set { _hostServer = value; }
        }

        public string UserId
        {
            get { return _userId; }
            set { _userId = value; }
        }



        /// <summary>
        /// Der FileServer ist lebendig und im Keep Modus lt Doku über TCP.
        /// </summary>
        public bool SendKeepUpdate
        {
            get { return _sendKeepUpdate; }
            set { _sendKeepUpdate = value; }
        }

        public string StatusText
        {
            get
            {
                return _statusText;
            }
            // Raises StatusTextChange only when the text really changes.
            set
            {
                if (this._statusText != value)
                {
                    this._statusText = value;
                    this.OnStatusTextChange(value);
                }
            }
        }

        public MessageDataCollection MessageData { get; }

        public LogDataCollection LogData { get; }

        #endregion

        #region Timer

        /// <summary>
        /// Built fresh on every read from the current UserId. It asks for keep mode (/keep=1), and
        /// the server answers with /keep. Framing matches SetFsrlive: fields length + 7, six-digit
        /// header, NUL.
        /// </summary>
        private byte[] LoginToken
        {
            get
            {
                string inBuffer = string.Empty;
                inBuffer += "/nodi=1" + Convert.ToChar(0);
                inBuffer += "/user=" + this.UserId + Convert.ToChar(0);
                inBuffer += "/netv=" + 51 + Convert.ToChar(0);
                inBuffer += "/keep=1" + Convert.ToChar(0);

                string send = Functions.GetFormatString("{0:D6}", (inBuffer.Length + 7)) + Convert.ToChar(0) + inBuffer;

                return DorveroEncoding.StrToByteArray(send);
            }
        }


        /// <summary>
        /// Created on first use and enabled right away by the initializer, then started again in
        /// OpenSocket and Login. Every 30 seconds it runs KeepAlive_Tick.
        /// </summary>
        private System.Timers.Timer KeepAliveTimer
        {
            get
            {
                if (this._keepAliveTimer == null)
                {
                    this._keepAliveTimer = new System.Timers.Timer { Interval = 30000, Enabled = true };

                    this._keepAliveTimer.Elapsed += KeepAlive_Tick;
                }
                return this._keepAliveTimer;
            }
        }

        /// <summary>
        /// Runs DoUpdateFile every 30 seconds from the constructor on.
        /// </summary>
        private System.Timers.Timer UploadTimer
        {
            get
            {
                if (this._uploadTimer == null)
                {
                    this._uploadTimer = new System.Timers.Timer { Interval = 30000, Enabled = true };

                    this._uploadTimer.Elapsed += UploadTimer_Tick;
                }
                return this._uploadTimer;
            }
        }

        /// <summary>
        /// Ticks every second from construction on. No Elapsed handler is attached in this class;
        /// callers subscribe to it through this public property.
        /// </summary>
        public System.Timers.Timer GhostTimer
        {
            get
            {
                if (this._ghostTimer == null)
                {
                    this._ghostTimer = new System.Timers.Timer { Interval = 1000, Enabled = true };
                }
                return this._ghostTimer;
            }
        }

        /// <summary>
        /// Runs MeratTimer_Elapsed every 5 seconds from the constructor on.
        /// </summary>
        private System.Timers.Timer MeratTimer
        {
            get
            {
                if (this._meratTimer == null)
                {
                    this._meratTimer = new System.Timers.Timer { Interval = 5000, Enabled = true };
                    this._meratTimer.Elapsed += this.MeratTimer_Elapsed;
                }
                return this._meratTimer;
            }
        }

        private System.Timers.Timer SocketReadTimer
        {
            get
            {
                if (this._socketReadTimer == null)
                {
                    // Created disabled, unlike the other timers, and started only by OpenSocket,
                    // so reads never poll before a client exists.
                    this._socketReadTimer = new System.Timers.Timer { Interval = 1000, Enabled = false };
                    this._socketReadTimer.Elapsed += this.SocketRead_Tick;
                }
                return this._socketReadTimer;
            }
        }

        /// <summary>
        /// Per-server folder named "host,port" (using HostServer.Port, as pFile does) under
        /// MeraghostPath, created on first access. It reads HostServer, so a server must be set
        /// first.
        /// </summary>
        public DirectoryInfo GhostPath
        {
            get
            {
                DirectoryInfo di = new DirectoryInfo(Path.Combine(Dorvero.Core.Constants.Folder.MeraghostPath.FullName, Functions.GetFormatString("{0},{1}", this.HostServer.Hostname, this.HostServer.Port)));

                if (!di.Exists)
                    di.Create();

                return di;
            }
        }

        /// <summary>
        /// Per-domain subfolder of MeraudPath when the server has sent a /dom name that resolves
        /// inside the base folder. Otherwise it is the base folder itself. Either folder is created
        /// if missing.
        /// </summary>
        public DirectoryInfo MeraudPath
        {
            get
            {
                DirectoryInfo baseDir = Dorvero.Core.Constants.Folder.MeraudPath;
                string domainPath = (!string.IsNullOrEmpty(this.DomainName)) ? Path.Combine(baseDir.FullName, this.DomainName) : null;

                // DomainName comes from the socket, so a value such as "..\x" is caught by
                // IsInsideFolder and the base folder is used instead.
                DirectoryInfo di = (domainPath != null && IsInsideFolder(baseDir, domainPath)) ? new DirectoryInfo(domainPath)
                    : baseDir;

                if (!di.Exists)
                    di.Create();
                return di;
            }
        }

        private static bool IsInsideFolder(DirectoryInfo baseDir, string path)
        {
            // The trailing separator stops a sibling folder from passing. For base "C:\aud",
            // "C:\aud2\x" fails because it does not start with "C:\aud\". The check ignores case.
            string basePath = Path.GetFullPath(baseDir.FullName).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            string fullPath = Path.GetFullPath(path);
            return fullPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase);
        }

        public ProcessedFilesCollction ProcessedFiles { get; }
        public int WaitImOnline { get; set; }

        private void UploadTimer_Tick(object sender, ElapsedEventArgs e)
        {
            this.DoUpdateFile();
        }

        /// <summary>
        /// Ping and watchdog in one step, and it runs only once keep mode is confirmed. Each tick
        /// sets ConnectStatus and sends "/live=1". If the flag is still set at the next tick, no
        /// /live came back, so the connection is rebuilt first. A failed reconnect is silent, and
        /// the ping is still sent.
        /// </summary>
        private void KeepAlive_Tick(object sender, ElapsedEventArgs e)
        {
            lock (this.timerSyncRoot)
            {
                // NoConnection is allowed so that a lost connection can reach the reconnect
                // branch, as long as SendKeepUpdate is still true.
                if (this.State != FileServerState.Idle && this.State != FileServerState.NoConnection)
                    return;
                if (this.HostServer is null || this.SendKeepUpdate.Equals(false))
                    return;

                if (this.ConnectStatus.Equals(true) && this.HostServer.FileServerPort > 0)
                {
                    this.ConnectStatus = true;

                    try
                    {
                        // ReConnect goes through Login, which clears SendKeepUpdate, so later
                        // ticks return early until the server sends /keep again.
                        this.ReConnect();
                    }
                    catch (NoConnectionException)
                    {
                    }

                    this.ConnectStatus = false;
                }

                this.ConnectStatus = true;
                this.SendKeepAlive(1);
            }
        }

        /// <summary>
        /// Einhängen
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MeratTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            lock (this.timerSyncRoot)
            {
                if (this.State != FileServerState.Idle)
                    return;

                // Searching and Importing are set while the lock is held, so other handlers that
                // check for Idle skip their tick until the state returns to Idle.
                this.SetState(FileServerState.Searching);
                FileInfo[] oFiles = this.MeraudPath.GetFiles("merat*");

                this.SetState(FileServerState.Importing);

                foreach (FileInfo file in oFiles)
                {
                    lock (this.ImportRoot)
                    {
                        if (file.Extension != ".meo")
                            continue;

                        MeoItem item = new MeoItem(this, file.FullName);

                        this.SetFileImportMessage("Searching", item);

                        if (item.AttachedIsMissing)
                        {
                            this.OnAttachedIsMissing(item);
                            continue;
                        }

                        this.OnMeoItemLoaded(item);
                    }
                }

                this.SetState(FileServerState.Idle);
            }
        }

        /// <summary>
        /// Reads one whole framed message per tick while Idle. It needs at least 6 bytes available,
        /// peeks the length header without consuming it, then receives the full frame, header
        /// included. The frame goes to FilterRequest and any announced file body to GetFileRequest,
        /// then the state returns to Idle.
        /// </summary>
        private void SocketRead_Tick(object sender, ElapsedEventArgs e)
        {
            lock (this.timerSyncRoot)
            {
                if (this.State != FileServerState.Idle)
                    return;

                if (this.CurrentTcpClient is null)
                    return;

                if (this.CurrentTcpClient.Available < 6)
                    return;

                #region Read Buffersize= current CurrentTcpClient.Available - Receive

                this.SetState(FileServerState.Reading);

                byte[] buffer = new byte[6];

                // Peek leaves the six header bytes in the socket, so the Receive below reads them
                // again as part of the frame. GetReceiveSize returns the frame's total length.
                CurrentTcpClient.Client.Receive(buffer, 6, SocketFlags.Peek);
                int bufferlen = this.GetReceiveSize(buffer);

                buffer = new byte[bufferlen];

                this.Message(DebuggingMode.Big, string.Format("SocketRead receive={0}", bufferlen));

                while (true)
                {
                    int iRet = this.Receive(buffer, 0, buffer.Length, 10000);
                    if (iRet != 0)
                    {
                        try
                        {
                            // Reconnects into the current Reading state, so that GetFileRequest,
                            // which requires Reading, still accepts the file afterwards. The loop
                            // then retries the receive on the new connection. If the reconnect
                            // fails, the handler returns.
                            this.ReConnect(this.State);
                        }
                        catch (NoConnectionException ex)
                        {
                            this.Message(DebuggingMode.Big, "SocketRead_Tick.ReConnect (" + ex.Message + ")");
                            return;
                        }
                        continue;
                    }
                    break;
                }
                this.SocketMessage(DebuggingMode.Big, MessageType.In, buffer); 
                // FilterRequest may send a /live reply before the file body is read, because both
                // run on this one thread under the lock.
                this.GetFileRequest(this.FilterRequest(buffer));

                this.SetState(FileServerState.Idle);
                this.Message(DebuggingMode.Small, "Standby");

                #endregion
            }
        }

        /// <summary>
        /// Reads the file body that follows a frame with a positive /size, as exactly file.Size
        /// bytes. It then lets pFile.EndFile finish the file, confirms with keep-alive status 3 in
        /// keep mode, and raises FileRequestEnded and logs the file only when EndFile succeeds. A
        /// read failure or timeout returns without any event.
        /// </summary>
        private void GetFileRequest(pFile file)
        {
            if (this.State != FileServerState.Reading)
                return;

            // Frames with no /size or /size=0 (such as a bare /live) carry no body, so nothing
            // more is read.
            if (file.Size <= 0)
                return;

            byte[] buf = new byte[file.Size];
            if (this.Receive(buf, 0, buf.Length, 10000) != 0)
                return;

            file.FileData = buf;

            bool recived = file.EndFile();

            // Status 3 is sent whether or not EndFile succeeded, as long as keep mode is on.
            if (this.SendKeepUpdate)
                this.SendKeepAlive(3);

            if (!recived) // nicht Eintragen und aufräumen
                return;

            this.OnFileRequestEnded(file);
            this.MessageData.Add(new LogData(FileServerMessageType.Note, Functions.GetFormatString("{0} File recieved {1}{2} ({3})", DateTime.Now.ToString("HH:mm"), file.Name, file.Extension, file.Size)));
        }
        #endregion
    }
}
