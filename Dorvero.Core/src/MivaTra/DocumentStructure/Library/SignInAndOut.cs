/*
 * Defines one sign-in/sign-out record with a tab-separated text form, and a list of such records
 * tied to one StructureItem.
 */
using System;
using System.Collections.Generic;

namespace Dorvero.Core.MivaTra.DocumentStructure.Library
{
    public class SignInAndOut
    {
        public SignInAndOut()
        {
        }

        public string Signer { get; set; }

        public DateTime Start { get; set; }

        public DateTime End { get; set; }

        public TimeSpan TidUsed { get; set; }

        public string Siot { get; set; }

        public string Body { get; set; }

        public override string ToString()
        {
            // Hours are TotalHours cut to a whole number, so 1 day, 2 hours and 5 minutes prints
            // "26:05".
            return Signer + "\t" + Start.ToString("dd.MM.yyyy HH:mm") + "\t" + End.ToString("dd.MM.yyyy HH:mm") + "\t" +
                String.Format("{0:D2}:{1:D2}\t{2}\t{3}", (int)this.TidUsed.TotalHours, TidUsed.Minutes, Siot, Body);
        }
    }

    public class SignInAndOutCollction: List<SignInAndOut>
    {
        public SignInAndOutCollction(StructureItem structureItem) : base()
        {
            // A null StructureItem throws at once.
            StructureItem = structureItem ?? throw new System.ArgumentNullException("StructureItem");
        }

        /// <summary>
        /// Hides List.Add. A record whose Signer is null, empty or whitespace is dropped without
        /// notice.
        /// </summary>
        public new void Add(SignInAndOut item)
        {
            if (string.IsNullOrWhiteSpace(item.Signer))
            {
                return;
            }

            base.Add(item);
        }

        public StructureItem StructureItem { get; private set; }
    }
}
