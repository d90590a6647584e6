/*
 * Tracks files by full path, with the time each was registered and a processed flag. The
 * collection adds, looks up, flags and removes entries by FileInfo.FullName.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Dorvero.Core.MivaTra.FileServer
{
    public class ProcessedFile
    {
        public ProcessedFile(FileInfo file)
        {
            File = file ?? throw new ArgumentNullException(nameof(file));
            // Uses the local time of registration, not any timestamp of the file.
            AddedDateTime = DateTime.Now;
        }

        public FileInfo File { get; }

        public DateTime AddedDateTime { get; }

        public bool Processed { get; set; }

        public string FullName => File.FullName;
    }

    public class ProcessedFilesCollction : List<ProcessedFile>
    {
        public ProcessedFilesCollction():
            base()

        {
        }

        /// <summary>
        /// Has no duplicate check, so a path added twice gives two entries, and lookups reach only
        /// the first.
        /// </summary>
        public void Add(FileInfo file)
        {
            base.Add(new ProcessedFile(file));
        }

        public void Remove(string fullName)
        {
            // An unknown name makes LookUp return null, and removing null leaves the list
            // unchanged.
            base.Remove(LookUp(fullName));
        }

        public bool IsFound(string fullName)
        {
            ProcessedFile fh = LookUp(fullName);
            // Returns false both for unknown paths and for registered files not yet flagged.
            return fh is object && fh.Processed;
        }

        public void SetProcessed(string fullName)
        {
            // The path must already be registered, or the null from LookUp throws a
            // NullReferenceException here.
            LookUp(fullName).Processed = true;
        }

        private ProcessedFile LookUp(string fullName)
        {
            return Find(x => x.FullName == fullName);
        }
    }
}
