/*
 * Holds one TCP connection to an application server and turns request byte arrays into replies.
 * Connect or ChangeServer opens the socket and records the host; ChangeServer then identifies the
 * machine with a '#L' message and can add the user with '*U'. Pipe carries all traffic: it
 * reconnects to the recorded host when needed and prefixes a six-character length unless the
 * request starts with '*' or '#'. It then sends the request, peeks at the reply's length header
 * and reads the whole reply. Send and Receive loop until every byte has moved and return 0 on
 * success, 1 on a socket error and 2 after the timeout; any nonzero code makes Pipe reconnect and
 * retry.
 */
using Dorvero.Core.Constants;
using Dorvero.Core.Constants.Library;
using Dorvero.Core.Debugging;
using System;
using System.Net.Sockets;
using System.Threading;

namespace Dorvero.Core.Communication
{
    public class CommunicationLogic
    {
        /// <summary>
        /// Pipe locks on this so that one caller's request and reply are never interleaved with
        /// another caller's on the shared socket.
        /// </summary>
        private readonly object socketSyncRoot = new object();

        /// <summary>
        /// Logfile
        /// </summary>
        private Log DebugLog { get; } = Log.GetInstance();

        /// <summary>
        /// Aktuelle Verbindung
        /// </summary>
        private TcpClient CurrentTcpClient { get; set; } = new TcpClient();

        /// <summary>
        /// Aktueller Server
        /// </summary>
        private HostServer CurrentHost { get; set; } = null;

        /// <summary>
        /// Instanz
        /// </summary>
        private static CommunicationLogic instance = null;

        private static readonly object instanceSyncRoot = new object();

        /// <summary>
        /// Creates the shared instance on the first call and returns that same instance afterwards;
        /// the public constructor still allows separate instances, each with its own socket and
        /// cookies.
        /// </summary>
        public static CommunicationLogic GetInstance()
        {
            lock (instanceSyncRoot)
            {
                if (instance == null)
                    instance = new CommunicationLogic();
            }

            return instance;
        }

        public CommunicationLogic()
        {
            CurrentHost = null;
            CookieColliection = new CookieColliection();
        }

        public CookieColliection CookieColliection { get; }

        /// <summary>
        /// Identity sent in the '#L' message: the logged-on user name followed directly by the
        /// machine name, with no separator.
        /// </summary>
        public string UserToken => Environment.UserName + Environment.MachineName;

        /// <summary>
        /// Ist ein Verbindung vorhanden
        /// </summary>
        private bool Connected
        {
            // True only when a socket exists, a host is recorded and TcpClient.Connected is set;
            // Close clears the host, so this reads false after any Close.
            get
            {
                if (CurrentTcpClient.Client == null)
                    return false;

                if (CurrentHost == null || !CurrentTcpClient.Connected)
                    return false;

                return true;
            }
        }

        /// <summary>
        /// Verbindung aufbauen
        /// </summary>
        public bool Connect(string hostname, int port)
        {
            // Returns false without touching an existing connection, so a caller that wants a new
            // server must Close first, as ReConnect and ChangeServer do.
            if (Connected)
                return false;

            try
            {
                // The host is recorded before the socket opens, so after a failed attempt Pipe
                // still knows which host to retry.
                CurrentHost = new HostServer(hostname, port);
                CurrentTcpClient = new TcpClient(CurrentHost.Hostname, CurrentHost.Port);

                return true;
            }
            catch (SocketException e)
            {
                // Socket errors are logged and rethrown wrapped, so callers see a
                // CommunicationException with the SocketException as its inner exception.
                var error = "Communication.Socket.Connect " + e.Message;
                DebugLog.Message(error);

                throw new CommunicationException(error, e);
            }
        }

        /// <summary>
        /// Server Tauschen
        /// </summary>
        public bool ChangeServer(HostServer newHost)
        {
            // Returns false without switching only when the new host's string form equals the
            // current one and a client exists; in every other case the method closes, reconnects,
            // sends the machine identity and returns true.
            if (CurrentHost != null)
                if (newHost.ToString() == CurrentHost.ToString())
                    if (CurrentTcpClient != null)
                        return false;

            DebugLog.Message("ChangeServer " + newHost.ToString());

            Close();

            // Connect's result is ignored; a socket failure surfaces as a CommunicationException,
            // and SendComputerName is then never reached.
            Connect(newHost.Hostname, newHost.Port);

            SendComputerName();

            return true;
        }

        /// <summary>
        /// Sends the user ID only when the server actually changed and the ID is non-empty; staying
        /// on the same server sends nothing.
        /// </summary>
        public void ChangeServer(HostServer newHost, string userId)
        {
            // Elemente werden auf einen vorhanden Server eingefügt
            if (!ChangeServer(newHost)) return;

            // Prüfen ob Name vorhanden ist
            if (string.IsNullOrEmpty(userId)) return;

            // Namen verschicken
            SendUserId(userId);
        }

        public void SendUserId(string userId)
        {
            if (!Connected) return;

            // '*U' plus at most 24 characters of the ID, then fitted to 16 characters; the leading
            // '*' makes Pipe send it without a length prefix, but Pipe still waits for a reply.
            string tmp = "*U" + Functions.TruncateLongString(userId, 24);
            Pipe(DorveroEncoding.StrToByteArray(Functions.TruncateLongStringFixLenght(tmp, 16, 16)));
        }

        /// <summary>
        /// Verschickt den Computemamen
        /// </summary>
        public void SendComputerName()
        {
            if (!Connected) return;

            // '#L' plus at most 61 characters of UserToken comes to at most 63 characters, fitted
            // to 64; Pipe sends '#L' messages without a prefix and returns without reading a
            // reply.
            string tmp = "#L" + Functions.TruncateLongString(UserToken, 61);
            Pipe(DorveroEncoding.StrToByteArray(Functions.TruncateLongStringFixLenght(tmp, 64, 64)));
        }

        /// <summary>
        /// ReConnect
        /// </summary>
        public bool ReConnect(string hostname, int port)
        {
            // Closes first so that Connect's already-connected guard cannot block the reconnect;
            // returns Connect's result, or throws CommunicationException on a socket failure.
            var error = String.Format("Communication.Socket.ReConnect {0}:{1}", hostname, port);
            DebugLog.Message(error);

            Close(true);
            return Connect(hostname, port);
        }

        /// <summary>
        /// Verbindung trennen
        /// </summary>
        public void Close()
        {
            Close(false);
        }

        /// <summary>
        /// Verbindung trennen
        /// </summary>
        public void Close(bool @override)
        {
            // With override false, a connection that already reads as disconnected is left alone;
            // with true, the TcpClient is closed and the host cleared regardless.
            if (!Connected && @override.Equals(false))
                return;

            CurrentTcpClient.Close();
            CurrentHost = null;
        }

        /// <summary>
        /// Daten versenden und erhalten
        /// </summary>
        public byte[] Pipe(byte[] buffer)
        {
            // Logs the full reply.
            return Pipe(buffer, true);
        }

        /// <summary>
        /// Daten versenden und erhalten
        /// </summary>
        public byte[] Pipe(byte[] buffer, bool log)
        {
            lock (socketSyncRoot)
            {
                // When no host is recorded or reconnecting to it fails, Pipe returns an empty
                // array instead of throwing.
                if (!Connected)
                {
                    try
                    {
                        Connect(CurrentHost.Hostname, CurrentHost.Port);
                    }
                    catch (NullReferenceException)
                    {
                        return new byte[0];
                    }
                    catch (CommunicationException)
                    {
                        return new byte[0];
                    }
                }

                // Each pass sends the whole request; a failed send or receive reconnects and
                // starts again from the send, and only a reconnect that returns false ends the
                // loop with InvalidOperationException.
                while (true)
                {
                    // try to Send
                    var tmp = AddSizeToByteArray(buffer);
                    DebugLog.SocketMessage(MessageType.Send, tmp);

                    if (Send(tmp, 0, tmp.Length, 10000) != 0)
                    {
                        if (!ReConnect(CurrentHost.Hostname, CurrentHost.Port))
                        {
                            break;
                        }
                    }
                    else
                    {
                        // Requests starting with '#L', '*S' or '*s' get no reply read from the
                        // socket; Pipe returns an empty array right after sending them.
                        if (tmp[0] == '#' && tmp[1] == 'L') // Log NameID
                        {
                            return new byte[0];
                        }

                        if (tmp[0] == '*' && (tmp[1] == 'S' || tmp[1] == 's')) // Has series
                        {
                            return new byte[0];
                        }

                        // Get Number of bytes to receive
                        var longWait = 10;
                        // Peeks at the six-byte header without consuming it, checking up to about
                        // ten more times with 10 ms pauses; a header that still does not parse
                        // returns an empty array, and a header of 0 ends the wait with a
                        // zero-length read. A SocketException from the peek counts down the
                        // same way.
                        var returnvalue = -1;
                        var header = new byte[6];
                        while (returnvalue < 0)
                        {
                            try
                            {
                                CurrentTcpClient.Client.Receive(header, 6, SocketFlags.Peek);
                            }
                            catch (SocketException)
                            {
                                if (longWait <= 0)
                                {
                                    return new byte[0];
                                }

                                Thread.Sleep(10);
                                longWait--;
                                continue;
                            }
                            returnvalue = GetReceiveSize(header);
                            if (returnvalue > 0)
                            {
                                break;
                            }

                            if (longWait <= 0)
                            {
                                return new byte[0];
                            }

                            Thread.Sleep(10);
                            longWait--;
                        }

                        // Read Bytes
                        tmp = new Byte[returnvalue];
                        // Because the header was only peeked, this read starts at the header, so
                        // the returned array begins with the six length characters, and the header
                        // value is the total count read.
                        if (Receive(tmp, 0, tmp.Length, 10000) != 0)
                        {
                            if (!ReConnect(CurrentHost.Hostname, CurrentHost.Port))
                            {
                                break;
                            }
                        }
                        else
                        {
                            if (log)
                            {
                                DebugLog.SocketMessage(MessageType.Receive, tmp);
                            }
                            else
                            {
                                // When logging is off, only the first 256 bytes of the reply are
                                // written to the log; the caller still gets the whole array.
                                var ueberblick = new Byte[tmp.Length < 256 ? tmp.Length : 256];
                                Buffer.BlockCopy(tmp, 0, ueberblick, 0, ueberblick.Length);
                                DebugLog.SocketMessage(MessageType.Receive, ueberblick);
                            }

                            // Return v. Receive
                            return tmp;
                        }
                    }
                }

                throw new InvalidOperationException("Failed to tranmit data");
            }
        }

        /// <summary>
        /// Empfängt
        /// </summary>
        private int Receive(byte[] buffer, int offset, int size, int timeout)
        {
            var startTickCount = Environment.TickCount;
            var received = 0;

            do
            {
                if (Environment.TickCount > startTickCount + timeout)
                    return 2;

                try
                {
                    received += CurrentTcpClient.Client.Receive(buffer, offset + received, size - received, SocketFlags.None);
                }
                catch (SocketException se)
                {
                    DebugLog.Message(String.Format("[SocketError] {0}", se.SocketErrorCode));

                    switch (se.SocketErrorCode)
                    {
                        case SocketError.ConnectionAborted:
                            return 1;

                        // These errors count as transient: the loop simply calls Receive again
                        // after the timeout check.
                        case SocketError.IOPending:
                        case SocketError.WouldBlock:
                        case SocketError.NoBufferSpaceAvailable:
                            // do nothing
                            break;

                        default:
                            DebugLog.Message("Communication.Socket.Receive " + se.Message);
                            return 1;
                    }
                }
            }
            while (received < size);

            return 0;
        }

        /// <summary>
        /// Sendet
        /// </summary>
        private int Send(byte[] buffer, int offset, int size, int timeout)
        {
            var startTickCount = Environment.TickCount;
            var sent = 0;  // how many bytes is already sent

            do
            {
                if (Environment.TickCount > startTickCount + timeout)
                    return 2;

                try
                {
                    sent += CurrentTcpClient.Client.Send(buffer, offset + sent, size - sent, SocketFlags.None);
                }
                catch (SocketException se)
                {
                    DebugLog.Message(String.Format("[SocketError] {0}", se.SocketErrorCode));

                    switch (se.SocketErrorCode)
                    {
                        case SocketError.ConnectionAborted:
                            return 1;

                        case SocketError.IOPending:
                        case SocketError.WouldBlock:
                        case SocketError.NoBufferSpaceAvailable:
                            // do nothing
                            break;

                        default:
                            DebugLog.Message("Communication.Socket.Send " + se.Message);
                            return 1;
                    }
                }
            }
            while (sent < size);

            return 0;
        }

        private byte[] AddSizeToByteArray(byte[] buffer)
        {
            // Requests starting with '*' or '#' go out unchanged; all others get a six-character
            // header that holds their length plus 6, so a 20-byte request is prefixed with
            // "000026".
            if (buffer[0] == '*' || buffer[0] == '#')
            {
                return buffer;
            }
            else
            {
                var len = buffer.Length + 6;
                var tmp = SetSendSize(len);

                return Functions.LinkByteArrays(tmp, buffer);
            }
        }

        /// <summary>
        /// Encodes size in six characters. Below 1,000,000 the result is the plain six-digit
        /// number, because a first digit d becomes char 48+d, which is that same digit. From
        /// 1,000,000 upward the first character holds size/100000 as char 48+n, so 1,234,567 gives
        /// n=12, char '&lt;', then "34567", and the header stays six bytes long.
        /// </summary>
        private byte[] SetSendSize(int size)
        {
            var returnString = string.Empty;
            var zehntausender = size / 100000;

            returnString = $"{size:D6}";

            if (zehntausender > 0)
            {
                size = size - (zehntausender * 100000);
                returnString = System.Convert.ToChar(zehntausender + 48).ToString() + $"{size:D5}";
            }

            return DorveroEncoding.StrToByteArray(returnString);
        }

        /// <summary>
        /// Reverses SetSendSize: a non-digit first character adds (char-48)*100000 to the next five
        /// digits, so "&lt;34567" yields 12*100000+34567 = 1,234,567; otherwise the first six
        /// characters are parsed as a number. Returns -1 when the digits do not parse.
        /// </summary>
        private int GetReceiveSize(byte[] cBuffer)
        {
            var buffer = DorveroEncoding.ByteArrayToStr(cBuffer);

            var tmp = 0;
            var conversion = false;
            if (!char.IsNumber(buffer[0]))
            {
                tmp = buffer[0] - 48;
                tmp *= 100000;

                conversion = int.TryParse(buffer.Substring(1, 5), out var tmp2);
                if (!conversion)
                    return -1;

                tmp += tmp2;
                return tmp;
            }
            else
            {
                conversion = int.TryParse(buffer.Substring(0, 6), out tmp);
                if (!conversion)
                    return -1;

                return tmp;
            }
        }
    }
}
