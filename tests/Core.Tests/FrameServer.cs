/*
 * Used by the calendar and communication tests, FrameServer accepts a single client on a
 * background thread and loops reading frames until the client closes. Every frame is added to
 * Requests, and the test reads them in order through NextRequest.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Xunit;

namespace Core.Tests
{
    /// <summary>
    /// A listener on 127.0.0.1 for the tests: reads the client's frames and answers each frame
    /// that waits for a reply with the next reply payload given, length header added.
    /// </summary>
    public sealed class FrameServer : IDisposable
    {
        private static readonly Encoding Cp1252 = Encoding.GetEncoding(1252);
        private readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        private readonly Queue<string> replies;
        /// <summary>
        /// Holds every frame received, including those that get no reply.
        /// </summary>
        public readonly BlockingCollection<string> Requests = new BlockingCollection<string>();

        public FrameServer(params string[] replies)
        {
            this.replies = new Queue<string>(replies);
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public int Port => ((IPEndPoint)listener.LocalEndpoint).Port;

        private void Serve()
        {
            try
            {
                using (var client = listener.AcceptTcpClient())
                {
                    var stream = client.GetStream();
                    while (true)
                    {
                        var first = Read(stream, 1);
                        string frame;
                        // The first byte decides the frame type: "*" frames are 16 bytes and "#"
                        // frames are 64; any other frame starts a six-digit length header that
                        // counts itself.
                        if (first == "*" || first == "#")
                        {
                            frame = first + Read(stream, first == "*" ? 15 : 63);
                        }
                        else
                        {
                            var header = first + Read(stream, 5);
                            frame = Read(stream, int.Parse(header) - 6);
                        }
                        Requests.Add(frame);
                        // These frames are not answered, so they do not use up a queued reply.
                        if (frame.StartsWith("#L") || frame.StartsWith("*S") || frame.StartsWith("*s")) continue;
                        // Once the replies run out, every later request gets a lone "\0".
                        var payload = replies.Count > 0 ? replies.Dequeue() : "\0";
                        // A 32-character payload, for example, goes out as "000038" followed by
                        // the payload.
                        var reply = Cp1252.GetBytes(string.Format("{0:D6}", payload.Length + 6) + payload);
                        stream.Write(reply, 0, reply.Length);
                    }
                }
            }
            catch (Exception)
            {
                // The client closed the connection.
            }
        }

        internal static string Read(NetworkStream stream, int count)
        {
            var buffer = new byte[count];
            for (int read = 0; read < count;)
            {
                int n = stream.Read(buffer, read, count - read);
                // Read returns 0 once the peer closes; the exception ends Serve through its catch.
                if (n == 0) throw new SocketException();
                read += n;
            }
            return Cp1252.GetString(buffer);
        }

        public string NextRequest()
        {
            // Fails with a message after 5 seconds so a missing request does not hang the test.
            Assert.True(Requests.TryTake(out var request, 5000), "no request reached the server");
            return request;
        }

        public void Dispose()
        {
            listener.Stop();
        }
    }
}
