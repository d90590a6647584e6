/*
 * Tests of FileServerLogic against FileListener, a local listener that records each length-framed
 * message and, after a frame holding "/size=", the raw bytes that follow it. Each test points the
 * static Folder.BaseFolder at a new temp folder and restores it in finally, because other code
 * reads that shared path. Connect checks the handshake frame and the Idle state before the test
 * starts any upload.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Dorvero.Core.Constants;
using Dorvero.Core.Constants.Library;
using Dorvero.Core.MivaTra.FileServer;
using Dorvero.Core.MivaTra.Library;
using Xunit;

namespace Core.Tests
{
    public class FileServerTests
    {
        private static readonly Encoding Cp1252 = Encoding.GetEncoding(1252);

        // A file server on 127.0.0.1: records each framed message and, after an upload header,
        // the file's bytes that follow it.
        private sealed class FileListener : IDisposable
        {
            /// <summary>
            /// Port 0 lets the operating system pick a free port, which Port then reads back.
            /// </summary>
            private readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            /// <summary>
            /// The test thread blocks on this collection while the server thread fills it.
            /// </summary>
            public readonly BlockingCollection<string> Frames = new BlockingCollection<string>();

            public FileListener()
            {
                listener.Start();
                // A background thread does not keep the test process alive if Serve is still
                // blocked.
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
                            // The six-digit header counts itself, hence the minus 6: "000020"
                            // means 14 more bytes.
                            var frame = FrameServer.Read(stream, int.Parse(FrameServer.Read(stream, 6)) - 6);
                            Frames.Add(frame);
                            var size = frame.IndexOf("/size=", StringComparison.Ordinal);
                            // With "/size=4\0" the text after the key is "4\0", trimmed to 4, so
                            // four raw bytes are read and recorded as their own entry; this relies
                            // on /size being the frame's last section.
                            if (size >= 0) Frames.Add(FrameServer.Read(stream, int.Parse(frame.Substring(size + 6).TrimEnd('\0'))));
                        }
                    }
                }
                catch (Exception)
                {
                    // The client closed the connection.
                }
            }

            public string Next()
            {
                // Fails with a message if nothing arrives within 30 seconds.
                Assert.True(Frames.TryTake(out var frame, 30000), "nothing reached the file server");
                return frame;
            }

            public void Dispose()
            {
                // Only the listener stops here; the accepted client is ended by CloseSocket in the
                // tests.
                listener.Stop();
            }
        }

        private static FileServerLogic Connect(FileListener listener)
        {
            var fileServer = new FileServerLogic(DebuggingMode.Message);
            // The handshake reaching the listener shows that the connection goes to
            // FileServerPort, not to port 1.
            fileServer.ChangeServer(new LanguageCollection(), new HostServer("127.0.0.1", 1) { FileServerPort = listener.Port }, "JD");
            // The handshake frame carries the user id JD given to ChangeServer.
            Assert.Equal("\0/nodi=1\0/user=JD\0/netv=52\0/keep=1\0", listener.Next());
            Assert.Equal(FileServerState.Idle, fileServer.State);
            return fileServer;
        }

        // J19: a filed .meo item is picked up with its mail file; once it has its document number
        // the file goes to the file server under that number, with log and message entries.
        [Fact]
        public void FiledMeoItemIsPickedUpAndItsFileUploaded()
        {
            // Saved so the finally block can restore the shared folder for later tests.
            var baseFolder = Folder.BaseFolder;
            Folder.BaseFolder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
            try
            {
                using (var listener = new FileListener())
                {
                    var fileServer = Connect(listener);
                    var log = new List<string>();
                    var messages = new List<string>();
                    var done = new BlockingCollection<MeoItem>();
                    fileServer.LogAdded += (s, e) => log.Add(e.Item.Message);
                    fileServer.MessageAdded += (s, e) => messages.Add(e.Item.Message);
                    fileServer.UpLoadDone += (s, e) => done.Add(e.Item);
                    // The handler gives the item the document number D1001; the upload that
                    // follows is named D1001.msg after it.
                    fileServer.MeoItemLoaded += (s, e) =>
                    {
                        e.Item.EntryId = "D1001";
                        e.Item.PreparedUpload();
                        e.Item.Input.Delete();
                    };
                    // The four-byte body "mail" is what arrives later with size=4.
                    File.WriteAllText(Path.Combine(Folder.MerasavPath.FullName, "0001.msg"), "mail");
                    // The fifth line, Offer, is read as the item's Subject, as the later
                    // assertions show.
                    File.WriteAllLines(Path.Combine(Folder.MeraudPath.FullName, "merat0001.meo"),
                        new[] { "Version=005", "Jane <jane@example.com>", "xx 30", "20240131", "Offer", "", "Body" });

                    Assert.Equal("\0/dir=docs\0/doc=D1001.msg\0/file=D1001.msg\0/size=4\0", listener.Next());
                    Assert.Equal("mail", listener.Next());
                    Assert.True(done.TryTake(out var item, 5000));
                    Assert.Equal("Offer", item.Subject);
                    Assert.Contains("Searching: Offer", log);
                    Assert.EndsWith("File Send D1001.msg (4)", messages[0]);
                    // The pending upload folder is empty once the file has gone up.
                    Assert.Empty(Folder.MeraindPath.GetFiles());
                    fileServer.CloseSocket();
                }
            }
            finally
            {
                Folder.BaseFolder = baseFolder;
            }
        }

        // Files left waiting in the upload folder go up on the next pass and are deleted; one
        // with a .wait file beside it is held back.
        [Fact]
        public void WaitingFilesAreHeldBackFromTheUploadPass()
        {
            var baseFolder = Folder.BaseFolder;
            Folder.BaseFolder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
            try
            {
                using (var listener = new FileListener())
                {
                    var fileServer = Connect(listener);
                    // Files placed here are uploaded by the pass below.
                    var pending = Folder.MeraindPath.FullName;
                    File.WriteAllText(Path.Combine(pending, "D1003.pdf"), "held");
                    File.WriteAllText(Path.Combine(pending, "D1003.pdf.wait"), "");
                    File.WriteAllText(Path.Combine(pending, "D1002.pdf"), "pdf");

                    fileServer.DoUpdateFile();

                    Assert.Equal("\0/dir=docs\0/doc=D1002.pdf\0/file=D1002.pdf\0/size=3\0", listener.Next());
                    Assert.Equal("pdf", listener.Next());
                    // D1002 was deleted after its upload; D1003 and its .wait marker stay in
                    // place.
                    Assert.Equal(new[] { "D1003.pdf", "D1003.pdf.wait" }, Array.ConvertAll(Folder.MeraindPath.GetFiles(), f => f.Name).OrderBy(n => n));
                    Assert.Equal(FileServerState.Idle, fileServer.State);
                    fileServer.CloseSocket();
                }
            }
            finally
            {
                Folder.BaseFolder = baseFolder;
            }
        }
    }
}
