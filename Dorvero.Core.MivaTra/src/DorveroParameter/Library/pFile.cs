/*
 * Saves received file bytes into a working file in the Sav folder, unzips them when needed, then
 * moves the result to an output name in the Ud folder. The output name is chosen by
 * RecycleFileName, as the plain name or the next free numbered name. FsrMessage steers overwrite
 * handling: "AMEND" keeps the existing file unless the caller allows replacing it, and writes a
 * ghost file; "PROTECT" marks the result read-only. Callers normally call EndFile before MoveFile.
 */
using Dorvero.Core.Config.Library;
using Dorvero.Core.Constants;
using Dorvero.Core.Constants.Library;
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;

namespace Dorvero.Core.MivaTra.DorveroParameter.Library
{
    #region <pFile>
    public class pFile
    {
        /// <summary>
        /// Cache for OutPutFile. It is filled on first read and replaced by SetOutPutFileName and
        /// MoveFile.
        /// </summary>
        private FileInfo _outPutFile = null;
        public Dorvero.Core.Config.Library.Path BasePath { get; }= new Config.Library.Path();
        public DateTime ServerFileTimeStamp { get; private set; } = DateTime.MinValue;

        public pFile(string domainName)
        {
            CreateTime = DateTime.Now;
            BasePath.DomainName = domainName;
        }

        private DateTime CreateTime { get; set; }
        public string File { get; set; }
        public int Size { get; set; }
        public string Name { get; set; }
        public string Extension { get; set; }
        public byte[] FileData { get; set; }
        public int RecycleFileName { get; set; }
        public string FsrMessage { get; set; }
        public string FsrLongMessage { get; set; }
        /// <summary>
        /// Resolved once and then reused, so later changes to Name or RecycleFileName only take
        /// effect after SetOutPutFileName or MoveFile.
        /// </summary>
        public FileInfo OutPutFile
        {
            get
            {
                if (_outPutFile == null)
                    _outPutFile = GetFileName();
                return _outPutFile;
            }
            private set
            {
                _outPutFile = value;
            }
        }
        /// <summary>
        /// Recomputed on each read from File, which UnZipFile shortens after extraction.
        /// </summary>
        public FileInfo WorkingFile
        {
            get
            {
                return GetFileInFolder(BasePath.SavFolder.FullName, File);
            }
        }

        public void SetOutPutFileName()
        {
            OutPutFile = GetFileName();
        }
        /// <summary>
        /// For example, "report.txt" gives Extension ".txt" and Name "report".
        /// </summary>
        public void SetName(string p)
        {
            var fileInfo = new FileInfo(p);
            Extension = fileInfo.Extension;
            Name = fileInfo.Name.Substring(0, fileInfo.Name.Length - Extension.Length);
        }
        /// <summary>
        /// Empty data returns false without writing. Otherwise the working file is overwritten, and
        /// the result of UnZipFile is returned.
        /// </summary>
        public bool EndFile()
        {
            if (FileData.Length == 0)
                return false;
            using (var br = new BinaryWriter(System.IO.File.Open(WorkingFile.FullName, FileMode.Create)))
            {
                br.Write(FileData);
            }
            return UnZipFile();
        }
        public void ShowFile()
        {
            if (OutPutFile.Exists)
            {
                Process.Start(OutPutFile.FullName);
            }
        }
        public bool MoveFile()
        {
            return MoveFile(-1);
        }
        /// <summary>
        /// An overrideCode of -1 means no decision has been made yet. An existing AMEND target then
        /// throws FileQuestionException, so the caller can ask and call again with code 2 or 7.
        /// </summary>
        public bool MoveFile(int overrideCode)
        {
            OutPutFile = GetFileName();
            var ghost = new pGhostFile(OutPutFile.FullName, BasePath.GhostFolder);

            // Without AMEND, an existing target is unlocked and deleted so the move can take its
            // place.
            if (System.IO.File.Exists(OutPutFile.FullName) && FsrMessage != "AMEND")
            {
                IO.RemoveFileAttributes(OutPutFile.FullName, FileAttributes.ReadOnly);
                System.IO.File.Delete(OutPutFile.FullName);
            }
            if (System.IO.File.Exists(OutPutFile.FullName) && FsrMessage == "AMEND")
            {
                // This throw carries FsrLongMessage as the question text.
                if (overrideCode.Equals(-1))
                    throw new FileQuestionException(FsrLongMessage);
                // Code 2 leaves both files as they are and reports false.
                if (overrideCode.Equals(2))
                    return false;
                else if (overrideCode.Equals(7))
                {
                    // Code 7 discards the new working file, keeps the existing output and records
                    // a ghost file.
                    IO.RemoveFileAttributes(WorkingFile.FullName, FileAttributes.ReadOnly);
                    IO.DeleteFile(WorkingFile.FullName);
                    ghost.Create();
                    return true;
                }
                else if (System.IO.File.Exists(OutPutFile.FullName))
                {
                    // For any other code the old output is deleted. If deletion fails, the
                    // existing output is kept, a ghost file is written and true is returned.
                    IO.RemoveFileAttributes(OutPutFile.FullName, FileAttributes.ReadOnly);
                    if(!IO.DeleteFile(OutPutFile.FullName))
                    {
                        ghost.Create();
                        return true;
                    }
                }
            }
            if (System.IO.File.Exists(OutPutFile.FullName) && IO.IsFileReadOnly(OutPutFile.FullName))
            {
                IO.RemoveFileAttributes(OutPutFile.FullName, FileAttributes.ReadOnly);
            }
            // A failed move returns false before the timestamp or attributes are changed.
            if (!IO.MoveFile(WorkingFile.FullName, OutPutFile.FullName))
                return false;
            IO.SetTime(OutPutFile.FullName, DateTime.Now);
            if (FsrMessage == "AMEND")
            {
                ghost.Create();
            }
            // If the read-only flag did not stick, code -1 throws MivaTraException; any other code
            // accepts the file as it is.
            if (FsrMessage == "PROTECT")
            {
                IO.SetFileAttributes(OutPutFile.FullName, FileAttributes.ReadOnly);
                if(!IO.IsFileReadOnly(OutPutFile.FullName))
                {
                    if (overrideCode.Equals(-1))
                        throw new MivaTraException("#525");
                }
            }

            return true;
        }
        /// <summary>
        /// The first eight characters are the date part and the rest the time part. A string
        /// shorter than eight characters throws.
        /// </summary>
        public void SetServerFileTimeStamp(string s)
        {
            ServerFileTimeStamp = Functions.ConvertDorveroDateTime(s.Substring(0, 8), s.Substring(8), true);
        }
        /// <summary>
        /// Starting at 0 probes Name.000Ext, then .001 and so on. Starting at any other value
        /// probes the plain name first and then numbered names from that value. For example, from
        /// 1, with report.txt and report.001.txt present, the result is report.002.txt.
        /// </summary>
        private FileInfo BildNextFileName(int startAtCount)
        {
            FileInfo f = null;
            if (startAtCount == 0)
                f = GetFileInFolder(BasePath.UdFolder.FullName, $"{ Name}.{startAtCount:D3}{ Extension}");
            else
                f = GetFileInFolder(BasePath.UdFolder.FullName, $"{ Name}{ Extension}");
            // Each pass builds the name from the current counter and then increments it, so the
            // first free name in the sequence is returned.
            while (System.IO.File.Exists(f.FullName))
            {
                f = GetFileInFolder(BasePath.UdFolder.FullName, $"{Name}.{startAtCount:D3}{Extension}");
                startAtCount++;
            }
            return f;
        }
        /// <summary>
        /// Resolves fileName against folder and throws UnauthorizedAccessException when the result
        /// lands outside it. For example, "..\x.txt" throws.
        /// </summary>
        private static FileInfo GetFileInFolder(string folder, string fileName)
        {
            var basePath = System.IO.Path.GetFullPath(folder);
            var fullPath = System.IO.Path.GetFullPath(System.IO.Path.Combine(basePath, fileName));
            // A trailing separator is added so that a sibling folder such as "ud2" does not pass
            // the prefix test for "ud".
            var prefix = basePath.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString())
                ? basePath
                : basePath + System.IO.Path.DirectorySeparatorChar;
            if (!fullPath.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
                throw new UnauthorizedAccessException($"File name '{fileName}' is outside of the folder '{basePath}'.");
            return new FileInfo(fullPath);
        }
        /// <summary>
        /// RecycleFileName 2 gives numbered names from .000, and 0 gives the plain name or the next
        /// numbered one from .001. Any other value returns the plain name, even if that file
        /// already exists.
        /// </summary>
        private FileInfo GetFileName()
        {
            if (RecycleFileName == 2)
            {
                return BildNextFileName(0);
            }
            else
            {
                var f = GetFileInFolder(BasePath.UdFolder.FullName, string.Format("{0}{1}", Name, Extension));

                if (RecycleFileName == 0)
                    return BildNextFileName(1);

                return f;
            }
        }
        /// <summary>
        /// Anything not ending in ".zip" is left alone and counts as success.
        /// </summary>
        private bool UnZipFile()
        {
            if (WorkingFile.Extension != ".zip")
                return true;

            // Deletes an earlier file with the archive's base name, because extraction fails when
            // a target file already exists.
            var f = new FileInfo(WorkingFile.FullName.Substring(0, WorkingFile.FullName.Length - WorkingFile.Extension.Length));
            if (f.Exists)
            {
                f.Delete();
            }
            // Extracts into the working folder. A corrupt archive returns false and leaves the zip
            // in place.
            try
            {
                using (ZipArchive archive = ZipFile.OpenRead(WorkingFile.FullName))
                {
                    archive.ExtractToDirectory(WorkingFile.Directory.FullName);
                }
            }
            catch (InvalidDataException)
            {
                return false;
            }
            if (System.IO.File.Exists(WorkingFile.FullName))
                System.IO.File.Delete(WorkingFile.FullName);
            // Drops the four-character ".zip" suffix, so "data.txt.zip" becomes "data.txt" and
            // WorkingFile then points at the extracted file.
            File = File.Substring(0, File.Length - 4);
            return true;
        }
    }
    #endregion
}
