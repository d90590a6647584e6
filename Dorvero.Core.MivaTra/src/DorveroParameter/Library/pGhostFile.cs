/*
 * Writes and removes a small marker file in the ghost folder, named after an output file with
 * ".txt" appended. The marker records that file's full path and the time of writing.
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
        public pGhostFile(string fileName, DirectoryInfo GhostFolder)
        {
            outPutFile = new FileInfo(fileName);
            ghostFile = new FileInfo(System.IO.Path.Combine(GhostFolder.FullName, outPutFile.Name + ".txt"));
        }

        /// <summary>
        /// Refresh reloads the file's metadata, so Exists and Length reflect the disk at the time
        /// of reading.
        /// </summary>
        public FileInfo GhostFile { get { ghostFile.Refresh(); return ghostFile; } }

        public bool Exists => File.Exists(ghostFile.FullName);

        /// <summary>
        /// Overwrites any earlier marker. The content is the output path, a line break and a
        /// yyyyMMddHHmm timestamp.
        /// </summary>
        public bool Create()
        {
            var bytArray = DorveroEncoding.StrToByteArray(outPutFile.FullName + Environment.NewLine + DateTime.Now.ToString("yyyyMMddHHmm"));
            using (var br = new BinaryWriter(File.Open(ghostFile.FullName, FileMode.Create)))
            {
                br.Write(bytArray);
            }
            return true;
        }
        public void Remove()
        {
            IO.DeleteFile(ghostFile.FullName);
        }
    }
}
