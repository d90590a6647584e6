using System;
using System.Collections.Generic;
using System.IO;

namespace Dorvero.Core.MivaTra.FileServer
{
    /// <summary>
    /// Objekt til håndtering af filer der er gennemsøgt ift til filens indhold.
    /// </summary>
    public class ProcessedFile
    {
        /// <summary>
        /// Initialiser en ny instance af klassen.
        /// </summary>
        /// <param name="file">Filen</param>
        public ProcessedFile(FileInfo file)
        {
            File = file ?? throw new ArgumentNullException("file");
            // Local time of queueing, taken once at construction.
            AddedDateTime = DateTime.Now;
        }
        /// <summary>
        /// Filen
        /// </summary>
        public FileInfo File { get; }

        /// <summary>
        /// Tidspunktn filen er lagt i processekøen.
        /// </summary>
        public DateTime AddedDateTime { get; }
    
        /// <summary>
        /// Sagt efter den har ligger den i FileServerPath, dvs IMAP serveren er online igen.
        /// </summary>
        public bool Processed { get; set; } = false;

        /// <summary>
        /// Fuld sti og filnavn.
        /// </summary>
        public string FullName => File.FullName;
    }

    /// <summary>
    /// Collectionklasse som holder styr på filer der er gennemsøgt ift til filens indhold.
    /// </summary>
    public class ProcessedFilesCollction : List<ProcessedFile>
    {
        /// <summary>
        /// Initialisere en ny tom instance af klassen.
        /// </summary>
        public ProcessedFilesCollction()
        {
        }

        /// <summary>
        /// Tilføjelse af en fil til klassen.
        /// </summary>
        /// <param name="file"></param>
        public void Add(FileInfo file)
        {
            Add(new ProcessedFile(file));
        }

        /// <summary>
        /// Fjern gennemsøgt fil fra listen igen.
        /// </summary>
        /// <param name="fullName">Fil der skal removes</param>
        public void Remove(string fullName)
        {
            // An unknown name gives null, and removing null from the list does nothing.
            Remove(LookUp(fullName));
        }

        /// <summary>
        /// Søger efter fil i liste og i så fald angives der true.
        /// </summary>
        /// <param name="fullName"></param>
        /// <returns></returns>
        public bool IsFound(string fullName)
        {
            ProcessedFile file = LookUp(fullName);
            // A file that is listed but not yet marked processed counts as not found.
            return file != null && file.Processed;
        }

        /// <summary>
        /// Angiver at filen er gennemsøgt
        /// </summary>
        /// <param name="fullName">Filens eg fulde navn og placering</param>
        public void SetProcessed(string fullName)
        {
            ProcessedFile file = LookUp(fullName);
            // Throws NullReferenceException if the name was never added.
            file.Processed = true;
        }
        /// <summary>
        /// Søger efter instansen i collection på det fulde (og specifik filnavn).
        /// </summary>
        /// <param name="fullName">Fulde filnavn og sti.</param>
        /// <returns></returns>
        private ProcessedFile LookUp(string fullName) => Find(x => x.FullName == fullName);
    }
}
