/*
 * Sends commands to a server over one TCP connection and reads its replies. Pipe is the single
 * exchange path: it reconnects on demand, adds a six-character size header to ordinary messages,
 * sends them, then peeks the reply header to learn how many bytes to read. Commands starting with
 * '*' or '#' go out unframed, and the pause and computer-name commands get no reply read. A
 * ten-minute keep-alive timer re-sends the stored user id; Pipe stops it during each exchange and
 * restarts it on its return paths. Reconnects re-send the computer name and user id so the server
 * again knows the client.
 */
using Dorvero.Core.Communication.Library;
using Dorvero.Core.Constants;
using Dorvero.Core.Constants.Library;
using Dorvero.Core.Debugging;
using Dorvero.Core.Debugging.Library;
using System;
using System.Net.Sockets;
using System.Threading;
using System.Timers;
using Timer = System.Timers.Timer;

namespace Dorvero.Core.Communication
{

    public class CommunicationLogic
    {
        /// <summary>
        /// Created and started on first access to KeepAliveTimer, which happens inside Pipe, so no
        /// keep-alive runs before the first exchange.
        /// </summary>
        private Timer _keepAliveTimer;
        public event EventHandler<DeviesModeChangeEventArgs> DeviesModeChanged;
        protected virtual void OnDeviesModeChanged(DeviesMode mode)
        {
            DeviesModeChanged?.Invoke(this, new DeviesModeChangeEventArgs(mode));
        }
        /// <summary>
        /// Shared instance handed out by GetInstance; the constructor is public too, so separate
        /// instances can still be created.
        /// </summary>
        private static CommunicationLogic instance;
        private static readonly object instanceSyncRoot = new object();
        public string UserId { get; set; } = string.Empty;
        private Log DebugLog { get; } = Log.GetInstance();
        private TcpClient CurrentTcpClient { get; set; } = new TcpClient();
        /// <summary>
        /// Serializes whole send/receive exchanges in Pipe so replies from different threads cannot
        /// interleave on the socket.
        /// </summary>
        private readonly object socketSyncRoot = new object();
        /// <summary>
        /// Creates the shared instance on the first call under instanceSyncRoot, so concurrent
        /// first calls get the same object.
        /// </summary>
        public static CommunicationLogic GetInstance()
        {
            lock (instanceSyncRoot)
            {
                if (instance == null)
                {
                    instance = new CommunicationLogic();
                }
            }

            return instance;
        }

        public CommunicationLogic()
        {
            CurrentHost = null;
            CookieColliection = new CookieColliection();
        }

        /// <summary>
        /// Because Pipe calls Stop and Start around each exchange, the 600000 ms (ten-minute)
        /// countdown restarts after every exchange, so the keep-alive fires only after ten idle
        /// minutes.
        /// </summary>
        public Timer KeepAliveTimer
        {
            get
            {
                if (_keepAliveTimer == null)
                {
                    _keepAliveTimer = new Timer
                    {
                        Interval = 600000
                    };
                    _keepAliveTimer.Elapsed += KeepAliveTimer_Elapsed;
                    _keepAliveTimer.Start();
                }

                return _keepAliveTimer;
            }
        }

        private DeviesMode devies;
        /// <summary>
        /// Raises DeviesModeChanged on every set, even when the mode is unchanged.
        /// </summary>
        public DeviesMode Devies
        {
            get
            {
                return devies;
            }
            set
            {
                devies = value;
                OnDeviesModeChanged(value);
            }
        }

        private HostServer CurrentHost { get; set; }
        public CookieColliection CookieColliection { get; }

        /// <summary>
        /// Joins user name and machine name with no separator; SendComputerName cuts it to 61
        /// characters.
        /// </summary>
        public string UserToken
        {
            get
            {
                return Environment.UserName + Environment.MachineName;
            }
        }

        /// <summary>
        /// Counts as connected only with a socket, a recorded host and TcpClient.Connected all
        /// true; clearing CurrentHost in Close is enough to make this false.
        /// </summary>
        private bool Connected
        {
            get
            {
                if (CurrentTcpClient.Client == null)
                {
                    return false;
                }

                if (CurrentHost == null || !CurrentTcpClient.Connected)
                {
                    return false;
                }

                return true;
            }
        }

        /// <summary>
        /// With no user id stored nothing is sent, so the timer only keeps an identified session
        /// alive.
        /// </summary>
        private void KeepAliveTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            if (string.IsNullOrEmpty(UserId))
            {
                return;
            }
            SendUserId();
        }

        /// <summary>
        /// Returns false without reconnecting when already connected. CurrentHost is set before the
        /// connection attempt, so after a failure it still names the failed host and Pipe will try
        /// that host again.
        /// </summary>
        public bool Connect(string hostname, int port)
        {
            if (Connected)
            {
                return false;
            }

            try
            {
                CurrentHost = new HostServer(hostname, port);
                CurrentTcpClient?.Close();
                // This TcpClient constructor connects synchronously, so a refused or unreachable
                // host surfaces here as a SocketException.
                CurrentTcpClient = new TcpClient(CurrentHost.Hostname, CurrentHost.Port);
                return true;
            }
            catch (SocketException ex)
            {
                var error = "Communication.Socket.Connect " + ex.Message;
                DebugLog.Message(error);
                throw new CommunicationException(error, ex);
            }
        }

        public bool ChangeServer(HostServer newHost)
        {
            return ChangeServer(newHost, true);
        }

        public bool ChangeServer(HostServer newHost, bool sendComputerName)
        {
            // Skips the switch when the host text matches and a client object exists; the socket's
            // connected state is not checked here.
            if ((CurrentHost != null) && (newHost.ToString() == CurrentHost.ToString()) && (CurrentTcpClient != null))
            {
                return false;
            }
            DebugLog.Message("ChangeServer " + newHost.ToString());
            Close();
            // Exceptions from Connect propagate, so a failed switch throws instead of returning
            // false, with the old connection already closed.
            Connect(newHost.Hostname, newHost.Port);

            if (sendComputerName)
            {
                SendComputerName();
            }

            return true;
        }

        /// <summary>
        /// The user id is sent only when ChangeServer actually switched hosts and the id is not
        /// empty.
        /// </summary>
        public void ChangeServer(HostServer newHost, string userId)
        {
            if (!ChangeServer(newHost))
            {
                return;
            }
            if (string.IsNullOrEmpty(userId))
            {
                return;
            }
            SendUserId(userId);
        }

        public void SendUserId()
        {
            SendUserId(UserId);
        }

        /// <summary>
        /// Stores the id before the connection check, so the keep-alive timer and ReConnect can
        /// send it later even when it could not be sent now.
        /// </summary>
        public void SendUserId(string userId)
        {
            UserId = userId;

            if (!Connected)
            {
                return;
            }

            // The id is cut to 24 characters before the command is fitted to the fixed
            // 16-character length.
            var userCommand = "*U" + Functions.TruncateLongString(userId, 24);
            Pipe(DorveroEncoding.StrToByteArray(Functions.TruncateLongStringFixLenght(userCommand, 16, 16)));
        }

        /// <summary>
        /// True sends "*S" and false sends "*s", each followed by a NUL character; Pipe returns
        /// right after sending these without reading a reply.
        /// </summary>
        public void PauseSystem(bool state)
        {
            if (!Connected)
            {
                return;
            }

            string command;
            if (state)
            {
                command = "*S";
            }
            else
            {
                command = "*s";
            }
            command = command + System.Convert.ToChar(0);
            Pipe(DorveroEncoding.StrToByteArray(Functions.TruncateLongStringFixLenght(command, 16, 16)));
        }

        public void SendComputerName()
        {
            if (!Connected)
            {
                return;
            }

            // The "#L" prefix makes Pipe send this unframed and return without waiting for a
            // reply.
            string userCommand = string.Format("#L{0}{1}", Functions.TruncateLongString(UserToken, 61), System.Convert.ToChar(0));
            Pipe(DorveroEncoding.StrToByteArray(Functions.TruncateLongStringFixLenght(userCommand, 64, 64)));
        }

        private bool ReConnect(HostServer host)
        {
            return ReConnect(host.Hostname, host.Port);
        }

        /// <summary>
        /// After a successful reconnect the computer name and stored user id are re-sent. Called
        /// from inside Pipe while socketSyncRoot is held; the lock is reentrant, so the nested Pipe
        /// calls on the same thread do not deadlock.
        /// </summary>
        public bool ReConnect(string hostname, int port)
        {
            string error = string.Format("Communication.Socket.ReConnect {0}:{1}", hostname, port);
            DebugLog.Message(error);
            Close();
            bool result = Connect(hostname, port);
            if (result)
            {
                SendComputerName();
                SendUserId();
            }
            return result;
        }

        public void Close()
        {
            Close(false);
        }
        /// <summary>
        /// Passing true closes the client even when Connected is false, which can release a
        /// half-open socket.
        /// </summary>
        public void Close(bool @override)
        {
            if (!Connected && @override.Equals(false))
            {
                return;
            }
            CurrentTcpClient.Close();
            // Clearing the host makes a later Pipe call fail on CurrentHost.Hostname, which Pipe
            // catches as NullReferenceException and turns into an empty reply.
            CurrentHost = null;
        }

        public byte[] Pipe(byte[] buffer)
        {
            return Pipe(buffer, true);
        }
        public byte[] Pipe(byte[] buffer, bool log)
        {
            // Stopped so the keep-alive cannot queue a second exchange behind this one on the same
            // lock.
            KeepAliveTimer.Stop();
            lock (socketSyncRoot)
            {
                if (!Connected)
                {
                    try
                    {
                        // After Close, CurrentHost is null and this throws NullReferenceException,
                        // caught below to return an empty array.
                        Connect(CurrentHost.Hostname, CurrentHost.Port);
                    }
                    catch (NullReferenceException)
                    {
                        KeepAliveTimer.Start();
                        return new byte[0];
                    }
                    catch (CommunicationException)
                    {
                        KeepAliveTimer.Start();
                        return new byte[0];
                    }
                }
                byte[] sizedBuffer;
                byte[] cBuffer;
                // Loops only to repeat the whole send and receive after a successful ReConnect;
                // every other outcome breaks, returns or throws.
                while (true)
                {
                    sizedBuffer = AddSizeToByteArray(buffer);
                    DebugLog.SocketMessage(MessageType.Send, sizedBuffer);

                    // Send returns an OperationError code and any nonzero value is treated as
                    // failure.
                    if (Send(sizedBuffer, 0, sizedBuffer.Length, 10000) != 0)
                    {
                        if (ReConnect(CurrentHost))
                        {
                            continue;
                        }
                        KeepAliveTimer.Start();
                        throw new InvalidOperationException("Failed to tranmit data");
                    }
                    // These checks read the unframed buffer, since AddSizeToByteArray leaves '*'
                    // and '#' commands without a header.
                    if ((sizedBuffer[0] == '#') && (sizedBuffer[1] == 'L'))
                    {
                        KeepAliveTimer.Start();
                        return new byte[0];
                    }

                    if (sizedBuffer[0] == '*')
                    {
                        if ((sizedBuffer[1] == 'S') || (sizedBuffer[1] == 's'))
                        {
                            KeepAliveTimer.Start();
                            return new byte[0];
                        }
                    }

                    int size = -1;
                    int retryCount = 10;
                    int sockErrCont = 5;
                    int peeked = 0;
                    // The reply begins with the same six-character size header that SetSendSize
                    // produces.
                    byte[] header = new byte[6];
                    while (size < 0)
                    {
                        try
                        {
                            // Peek leaves the header in the socket, so the full-size Receive below
                            // reads it again and cBuffer begins with those six header bytes.
                            peeked = CurrentTcpClient.Client.Receive(header, 6, SocketFlags.Peek);
                            sockErrCont = 5;
                        }
                        catch (SocketException ex)
                        {
                            // Up to five socket errors in a row are tolerated with 100 ms pauses;
                            // a successful peek resets this count.
                            if (sockErrCont != 0)
                            {
                                sockErrCont--;
                                Thread.Sleep(100);
                                continue;
                            }
                            DebugLog.Message(ex.Message);
                            KeepAliveTimer.Start();
                            throw new SocketException(ex.ErrorCode);
                        }
                        catch (CommunicationException ex)
                        {
                            DebugLog.Message(ex.Message);
                            return new byte[0];
                        }

                        // Fewer than six peeked bytes, or a header that does not parse, give -1
                        // and another try; ten retries 10 ms apart allow about 100 ms for the
                        // header to arrive.
                        size = peeked < 6 ? -1 : GetReceiveSize(header);
                        if (size > 0)
                        {
                            break;
                        }

                        if (retryCount <= 0)
                        {
                            KeepAliveTimer.Start();
                            return new byte[0];
                        }

                        Thread.Sleep(10);
                        retryCount--;
                    }

                    cBuffer = new byte[size];

                    if (Receive(cBuffer, 0, cBuffer.Length, 10000) != 0)
                    {
                        if (ReConnect(CurrentHost))
                        {
                            continue;
                        }
                        KeepAliveTimer.Start();
                        throw new InvalidOperationException("Failed to tranmit data");
                    }
                    break;
                }

                if (log)
                {
                    DebugLog.SocketMessage(MessageType.Receive, cBuffer);
                }
                else
                {
                    // Without logging enabled only the first 256 bytes are logged, e.g. a
                    // 4000-byte reply logs bytes 0 to 255.
                    var logBuffer = new byte[cBuffer.Length < 256 ? cBuffer.Length : 256];
                    Buffer.BlockCopy(cBuffer, 0, logBuffer, 0, logBuffer.Length);
                    DebugLog.SocketMessage(MessageType.Receive, logBuffer);
                }

                KeepAliveTimer.Start();
                return cBuffer;
            }
        }

        /// <summary>
        /// Compares host name and port with the recorded host only; the socket's state is not
        /// checked.
        /// </summary>
        public bool IsConnect(HostServer host)
        {
            return (CurrentHost != null) && (CurrentHost.Hostname == host.Hostname) && (CurrentHost.Port == host.Port);
        }

        /// <summary>
        /// Loops until size bytes are read, returning an OperationError code. The timeout is
        /// checked only between socket calls, so a blocking Receive is not interrupted by it. A
        /// read of zero bytes means the peer closed the connection and is reported as Other.
        /// </summary>
        private int Receive(byte[] buffer, int offset, int size, int timeout)
        {
            int startTickCount = Environment.TickCount;
            int read = 0;

            do
            {
                if (Environment.TickCount > startTickCount + timeout)
                {
                    // Timeout
                    return (int)OperationError.Timeout;
                }
                try
                {
                    int received = CurrentTcpClient.Client.Receive(buffer, offset + read, size - read, SocketFlags.None);
                    if (received == 0)
                    {
                        return (int)OperationError.Other;
                    }
                    read += received;
                }
                catch (SocketException ex)
                {
                    DebugLog.Message(string.Format("[SocketError] {0}", ex.SocketErrorCode));
                    switch (ex.SocketErrorCode)
                    {
                        case SocketError.ConnectionAborted:
                            return (int)OperationError.Other;
                        case SocketError.IOPending:
                        // These errors are transient, so the loop retries until the timeout check
                        // ends it.
                        case SocketError.WouldBlock:
                        case SocketError.NoBufferSpaceAvailable:
                            continue;
                        default:
                            // Socket is fatally in error state
                            DebugLog.Message("Communication.Socket.Receive " + ex.Message);
                            return (int)OperationError.Other;
                    }
                }
            }
            while (read < size);

            return (int)OperationError.Success;
        }

        /// <summary>
        /// Mirrors Receive: partial sends advance the offset until all size bytes are out, with the
        /// same timeout and error handling.
        /// </summary>
        private int Send(byte[] buffer, int offset, int size, int timeout)
        {
            int startTickCount = Environment.TickCount;
            int sent = 0;  // how many bytes is already sent
            do
            {
                if (Environment.TickCount > startTickCount + timeout)
                {
                    // Timeout
                    return (int)OperationError.Timeout;
                }
                try
                {
                    sent += CurrentTcpClient.Client.Send(buffer, offset + sent, size - sent, SocketFlags.None);
                }
                catch (SocketException ex)
                {
                    DebugLog.Message(string.Format("[SocketError] {0}", ex.SocketErrorCode));
                    switch (ex.SocketErrorCode)
                    {
                        case SocketError.ConnectionAborted:
                            return (int)OperationError.Other;
                        case SocketError.IOPending:
                        case SocketError.WouldBlock:
                        case SocketError.NoBufferSpaceAvailable:
                            continue;
                        default:
                            // Socket is fatally in error state
                            DebugLog.Message("Communication.Socket.Send " + ex.Message);
                            return (int)OperationError.Other;
                    }
                }
            }
            while (sent < size);
            return (int)OperationError.Success;
        }

        /// <summary>
        /// Ordinary messages get a header counting itself plus the payload, e.g. a 10-byte payload
        /// gives size 16 and header "000016".
        /// </summary>
        private byte[] AddSizeToByteArray(byte[] buffer)
        {
            if ((buffer[0] == '*') || (buffer[0] == '#'))
            {
                return buffer;
            }

            var size = buffer.Length + 6;
            var sizeArray = SetSendSize(size);

            return Functions.LinkByteArrays(sizeArray, buffer);
        }

        /// <summary>
        /// Sizes below 1,000,000 become six zero-padded digits. Larger sizes put the
        /// hundred-thousands count into one character offset from '0': 1,234,567 gives count 12,
        /// character '&lt;' (48+12) and remainder "34567", so "&lt;34567".
        /// </summary>
        private byte[] SetSendSize(int size)
        {
            string sSize = string.Empty;
            int sizeH = size / 100000;
            sSize = string.Format("{0:D6}", size);
            if (sizeH > 0)
            {
                size -= (sizeH * 100000);
                sSize = System.Convert.ToChar(sizeH + 48).ToString() + string.Format("{0:D5}", size);
            }

            return DorveroEncoding.StrToByteArray(sSize);
        }

        /// <summary>
        /// Reverses SetSendSize: a non-digit first character holds the hundred-thousands count,
        /// e.g. "&lt;34567" gives 12*100000 + 34567 = 1,234,567; six digits parse directly;
        /// unparsable text gives -1.
        /// </summary>
        private int GetReceiveSize(byte[] cBuffer)
        {
            var sData = DorveroEncoding.ByteArrayToStr(cBuffer);

            int size = 0;

            if (!Char.IsNumber(sData[0]))
            {
                size = sData[0] - 48;
                size *= 100000;
                if (!Int32.TryParse(sData.Substring(1, 5), out int sizeData))
                {
                    return -1;
                }
                size += sizeData;
                return size;
            }

            if (!Int32.TryParse(sData.Substring(0, 6), out size))
            {
                return -1;
            }

            return size;
        }

    }
}
