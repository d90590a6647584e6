/*
 * Manages a marker file in a given folder, named after an output file plus ".txt", so report.pdf
 * gives report.pdf.txt. Create writes the output's full path and the local time to the minute into
 * it, overwriting any earlier marker. Remove deletes it.
 */
using Dorvero.Core.Constants;
using System;
using System.IO;

namespace Dorvero.Core.MivaTra.DorveroParameter.Library
{
    public class pGhostFile
    {
        private FileInfo outPutFile;
        private FileInfo ghostFile;

        public pGhostFile(String fileName, DirectoryInfo GhostFolder)
        {
            outPutFile = new FileInfo(fileName);
            ghostFile = new FileInfo(System.IO.Path.Combine(GhostFolder.FullName, (outPutFile.Name + ".txt")));
        }

        public FileInfo GhostFile
        {
            get
            {
                // Refresh discards cached file state, so callers see the current existence, size
                // and times.
                ghostFile.Refresh();
                return ghostFile;
            }
        }

        public bool Exists
        {
            get
            {
                return File.Exists(ghostFile.FullName);
            }
        }

        public bool Create()
        {
            var str = outPutFile.FullName + Environment.NewLine + DateTime.Now.ToString("yyyyMMddHHmm");
            Byte[] data = DorveroEncoding.StrToByteArray(str);
            using (BinaryWriter writer = new BinaryWriter(File.Open(ghostFile.FullName, FileMode.Create)))
            {
                writer.Write(data);
            }
            // Returns true whenever it completes; an open or write error surfaces as an exception
            // instead.
            return true;
        }

        public void Remove()
        {
            IO.DeleteFile(ghostFile.FullName);
        }
    }
}
