using System;
using System.Collections.Generic;

namespace Dorvero.Core.MivaTra.DocumentStructure.Library
{
    /// <summary>
    /// Information til DocumentStructure om andre deltagere end det aktuelle Reference nummer
    /// </summary>
    public class SignInAndOut
    {
        /// <summary>
        /// Instansering
        /// </summary>
        public SignInAndOut()
        {
        }
        /// <summary>
        /// Navn på senderen
        /// </summary>
        public string Signer { get; set; }
        /// <summary>
        /// Starttidpunktet
        /// </summary>
        public DateTime Start { get; set; }
        /// <summary>
        /// Sluttidpunktet
        /// </summary>
        public DateTime End { get; set; }
        /// <summary>
        /// Det regnestykkeret tidsforbrug
        /// </summary>
        public TimeSpan TidUsed { get; set; }
        /// <summary>
        /// Siot
        /// </summary>
        public string Siot { get; set; }
        /// <summary>
        /// Siots eksistens i Dorvero8
        /// </summary>
        public string Body { get; set; }

        /// <summary>
        /// Formatteret string til brug for andre end UI
        /// </summary>
        /// <returns></returns>
        public string ToString()
        {
            // Tab-separated; the duration shows total hours and minutes, so whole days in TidUsed
            // are counted as hours.
            return Signer + "\t" + Start.ToString("dd.MM.yyyy HH:mm") + "\t" + End.ToString("dd.MM.yyyy HH:mm") + "\t" + String.Format("{0:D2}:{1:D2}\t{2}\t{3}", (int)TidUsed.TotalHours, TidUsed.Minutes, Siot, Body);
        }
    }
    /// <summary>
    /// Klassen For SignInAndOut med reference til StructureItem
    /// </summary>
    public class SignInAndOutCollction :List<SignInAndOut>
    {
        /// <summary>
        /// Initialiser med et tilknyttet StructureItem
        /// </summary>
        /// <param name="structureItem"></param>
        public SignInAndOutCollction(StructureItem structureItem)
        {
            StructureItem = structureItem ?? throw new ArgumentNullException("StructureItem");
        }
        /// <summary>
        /// Ændring til brug i UI
        /// </summary>
        /// <param name="item"></param>
        public new void Add(SignInAndOut item)
        {
            // Entries without a signer are dropped silently.
            if (String.IsNullOrWhiteSpace(item.Signer) ) return;
            base.Add(item);
        }
        /// <summary>
        /// tilhørende StructureItem
        /// </summary>
        public StructureItem StructureItem { get; private set; }
    }
}
