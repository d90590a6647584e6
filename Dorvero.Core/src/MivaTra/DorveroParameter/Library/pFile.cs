/*
 * Holds a file's name, byte content and handling flags, and carries it from a working file in the
 * save folder to its final place in the output folder. The usual order is to set File, FileData,
 * the name (SetName), RecycleFileName and FsrMessage, then call EndFile to write and possibly
 * unzip, then MoveFile to move the result to OutPutFile. Every path is built through InFolder,
 * which throws if it resolves outside its base folder. OutPutFile is cached after first use, and
 * MoveFile recomputes it so the target name matches the folder contents at move time.
 */
using Dorvero.Core.Config.Library;
using Dorvero.Core.Constants;
using Dorvero.Core.MivaTra.Library;
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace Dorvero.Core.MivaTra.DorveroParameter.Library
{
    public class pFile
    {
        /// <summary>
        /// Null until OutPutFile is first read or set; the cached name stops GetFileName from
        /// choosing a different free numbered name on each read.
        /// </summary>
        private FileInfo _outPutFile;

        public Config.Library.Path BasePath { get; } = new Config.Library.Path();

        /// <summary>
        /// Stays DateTime.MinValue until SetServerFileTimeStamp runs.
        /// </summary>
        public DateTime ServerFileTimeStamp { get; private set; } = DateTime.MinValue;

        public pFile(string domainName)
        {
            CreateTime = DateTime.Now;
            BasePath.DomainName = domainName;
        }

        /// <summary>
        /// Copies content and flags from orginal, but takes Name from filename up to its first dot
        /// and uses the given extension; for example "report.v2.txt" gives Name "report". FileData
        /// refers to the same array as orginal's. The output name is resolved right away.
        /// </summary>
        public pFile(pFile orginal, string filename, string extension)
        {
            CreateTime = DateTime.Now;
            BasePath.DomainName = orginal.BasePath.DomainName;
            File = orginal.File;
            Size = orginal.Size;
            Name = filename.Split('.').First();
            Extension = extension;
            FileData = orginal.FileData;
            RecycleFileName = orginal.RecycleFileName;
            FsrMessage = orginal.FsrMessage;
            FsrLongMessage = orginal.FsrLongMessage;
            ServerFileTimeStamp = orginal.ServerFileTimeStamp;
            OutPutFile = GetFileName();
            MultiFiles = orginal.MultiFiles;
        }

        private DateTime CreateTime { get; set; }

        public string File { get; set; }

        public long Size { get; set; }

        public string Name { get; set; }

        public string Extension { get; set; }

        public byte[] FileData { get; set; }

        public int RecycleFileName { get; set; }

        public string FsrMessage { get; set; }

        public string FsrLongMessage { get; set; }

        public FileInfo OutPutFile
        {
            get
            {
                if (_outPutFile == null)
                {
                    _outPutFile = GetFileName();
                }
                return _outPutFile;
            }
            private set { _outPutFile = value; }
        }

        /// <summary>
        /// Path.Combine returns File unchanged when File is rooted, so InFolder is what keeps a
        /// rooted or ".."-containing File inside SavFolder.
        /// </summary>
        public FileInfo WorkingFile => new FileInfo(InFolder(BasePath.SavFolder, System.IO.Path.Combine(BasePath.SavFolder.FullName, File)));

        public DirectoryInfo UnzipOutputDirectory
        {
            get
            {
                if (MultiFiles == false)
                {
                    return WorkingFile.Directory;
                }
                // For a multi-file transfer the archive goes into a subfolder named after File up
                // to its first dot, e.g. "pack.zip" gives SavFolder\pack.
                return new DirectoryInfo(InFolder(BasePath.SavFolder, System.IO.Path.Combine(BasePath.SavFolder.FullName, File.Split('.').First())));
            }
        }

        public bool MultiFiles { get; set; }

        public void SetOutPutFileName()
        {
            OutPutFile = GetFileName();
        }

        /// <summary>
        /// "*" marks a multi-file transfer and leaves Extension untouched. Otherwise the split is
        /// at the last dot: "a.b.txt" gives Name "a.b" and Extension ".txt", and with no dot
        /// Extension is empty.
        /// </summary>
        public void SetName(string p)
        {
            if (p == "*")
            {
                Name = "MultiFile";
                MultiFiles = true;
                return;
            }
            FileInfo file = new FileInfo(p);
            Extension = file.Extension;
            Name = file.Name.Substring(0, (file.Name.Length - Extension.Length));
        }

        public bool EndFile()
        {
            // An empty FileData writes nothing and reports failure; FileData must be set before
            // this call.
            if (FileData.Length == 0)
            {
                return false;
            }
            // FileMode.Create overwrites any earlier working file of the same name.
            using (BinaryWriter writer = new BinaryWriter(System.IO.File.Open(WorkingFile.FullName, FileMode.Create)))
            {
                writer.Write(FileData);
            }
            return UnZipFile();
        }

        public void ShowFile()
        {
            if (OutPutFile.Exists)
            {
                System.Diagnostics.Process.Start(OutPutFile.FullName);
            }
        }

        public bool MoveFile()
        {
            return MoveFile(-1);
        }

        /// <summary>
        /// overrideCode -1 means no answer yet. Without "AMEND" an existing output is deleted and
        /// replaced. With "AMEND" and an existing output: -1 throws FileQuestionException carrying
        /// FsrLongMessage so the caller can ask and call again; 2 returns false and keeps both
        /// files; 7 drops the working file, creates the ghost file and keeps the old output; any
        /// other code deletes the old output, and if that fails it creates the ghost file and
        /// returns true without moving.
        /// </summary>
        public bool MoveFile(int overrideCode)
        {
            OutPutFile = GetFileName();
            pGhostFile pGhostFile = new pGhostFile(OutPutFile.FullName, BasePath.GhostFolder);
            if ((System.IO.File.Exists(OutPutFile.FullName)) && (FsrMessage != ("AMEND")))
            {
                IO.RemoveFileAttributes(OutPutFile.FullName, FileAttributes.ReadOnly);
                System.IO.File.Delete(OutPutFile.FullName);
            }
            if ((System.IO.File.Exists(OutPutFile.FullName)) && (FsrMessage == ("AMEND")))
            {
                if (overrideCode.Equals(-1))
                {                   
                    throw new FileQuestionException(FsrLongMessage);
                }
                if (overrideCode.Equals(2))
                {
                    return false;
                }
                if (overrideCode.Equals(7))
                {
                    IO.RemoveFileAttributes(WorkingFile.FullName, FileAttributes.ReadOnly);
                    IO.DeleteFile(WorkingFile.FullName);
                    pGhostFile.Create();
                    return true;
                }
                if (System.IO.File.Exists(OutPutFile.FullName))
                {
                    IO.RemoveFileAttributes(OutPutFile.FullName, FileAttributes.ReadOnly);
                    if (!IO.DeleteFile(OutPutFile.FullName))
                    {
                        pGhostFile.Create();
                        return true;
                    }
                }
            }
            if ((System.IO.File.Exists(OutPutFile.FullName)) && IO.IsFileReadOnly(OutPutFile.FullName))
            {
                IO.RemoveFileAttributes(OutPutFile.FullName, FileAttributes.ReadOnly);
            }
            if (!IO.MoveFile(WorkingFile.FullName, OutPutFile.FullName))
            {
                return false;
            }
            // The moved file gets the current time, not ServerFileTimeStamp.
            IO.SetTime(OutPutFile.FullName, DateTime.Now);

            if (FsrMessage == ("AMEND"))
            {
                pGhostFile.Create();
            }
            // "PROTECT" makes the output read-only; if the attribute did not stick and no override
            // code was given, the error is raised instead of returning true.
            if (FsrMessage == ("PROTECT"))
            {
                IO.SetFileAttributes(OutPutFile.FullName, FileAttributes.ReadOnly);
                if(IO.IsFileReadOnly(OutPutFile.FullName) == false && overrideCode.Equals(-1) )
                {
                    throw new MivaTraException("#525");
                }
            }
            return true;
        }

        public void SetServerFileTimeStamp(String s)
        {
            // The first eight characters and the remainder are passed separately, so s shorter
            // than eight characters throws ArgumentOutOfRangeException.
            ServerFileTimeStamp = Functions.ConvertDorveroDateTime(s.Substring(0, 8), s.Substring(8), true);
        }

        /// <summary>
        /// Trace with startAtCount 1: the first candidate is "Name.ext"; if taken, the candidate
        /// becomes "Name.001.ext", then "Name.002.ext". With 0 the first candidate is
        /// "Name.000.ext" and the loop re-checks it once before counting up. D3 pads to three
        /// digits.
        /// </summary>
        private FileInfo BildNextFileName(int startAtCount)
        {
            FileInfo check = null;
            const string writeForm = "{0}\\{1}.{2:D3}{3}";
            if (startAtCount.Equals(0))
            {
                check = new FileInfo(InFolder(BasePath.UdFolder, string.Format(writeForm, BasePath.UdFolder.FullName, Name, startAtCount, Extension)));
            }
            else
            {
                check = new FileInfo(InFolder(BasePath.UdFolder, string.Format("{0}\\{1}{2}", BasePath.UdFolder.FullName, Name, Extension)));
            }
            while (System.IO.File.Exists(check.FullName))
            {
                check = new FileInfo(InFolder(BasePath.UdFolder, string.Format(writeForm, BasePath.UdFolder.FullName, Name, startAtCount, Extension)));
                startAtCount++;
            }
            return check;
        }

        /// <summary>
        /// RecycleFileName 2 always gives a numbered name from .000. A value of 0 keeps the plain
        /// name unless it is taken, then numbers from .001. Any other value returns the plain name,
        /// which MoveFile then overwrites.
        /// </summary>
        private FileInfo GetFileName()
        {
            if (RecycleFileName.Equals(2))
            {
                return BildNextFileName(0);
            }
            FileInfo file = new FileInfo(InFolder(BasePath.UdFolder, string.Format("{0}\\{1}{2}", BasePath.UdFolder.FullName, Name, Extension)));
            if (RecycleFileName.Equals(0))
            {
                return BildNextFileName(1);
            }
            return file;
        }

        private static string InFolder(DirectoryInfo folder, string path)
        {
            string root = System.IO.Path.GetFullPath(folder.FullName).TrimEnd(System.IO.Path.DirectorySeparatorChar, System.IO.Path.AltDirectorySeparatorChar) + System.IO.Path.DirectorySeparatorChar;
            string full = System.IO.Path.GetFullPath(path);
            if (!full.StartsWith(root, StringComparison.OrdinalIgnoreCase))
            {
                throw new UnauthorizedAccessException(full);
            }
            return full;
        }

        private bool UnZipFile()
        {
            // Only an exact, case-sensitive ".zip" extension is unzipped; other files pass through
            // as success.
            if (WorkingFile.Extension == (".zip"))
            {
                try
                {                    
                    if (MultiFiles)
                    {
                        // ExtractToDirectory without overwrite throws when an entry already
                        // exists, so the multi-file target folder is cleared first.
                        if (Directory.Exists(UnzipOutputDirectory.FullName))
                        {
                            Directory.Delete(UnzipOutputDirectory.FullName, true);
                        }
                        UnzipOutputDirectory.Create();
                    }
                    using (ZipArchive archive = ZipFile.OpenRead(WorkingFile.FullName))
                    {
                        archive.ExtractToDirectory(UnzipOutputDirectory.FullName);
                    }
                }
                catch (InvalidDataException e)
                {
                    // A corrupt archive reports failure and keeps the working file; other
                    // exceptions propagate.
                    return false;
                }
                if (System.IO.File.Exists(WorkingFile.FullName))
                {
                    System.IO.File.Delete(WorkingFile.FullName);
                }
                // Drops the trailing ".zip" from File, e.g. "data.csv.zip" becomes "data.csv", so
                // WorkingFile and later steps point at that name.
                File = File.Substring(0, File.Length - 4);
            }
            return true;
        }
    }
}
