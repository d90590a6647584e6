using System;
using System.Collections.Generic;

namespace Dorvero.Core.MivaTra.DocumentStructure.Library
{
    /// <summary>
    /// Deltagers Cc-telegrammer ud, informativ visning i TreeView
    /// </summary>
    public class CarbonCopying
    {
        string _initial;
        int _status;
        /// <summary>
        /// Indstansere tilngsdelt information for emailmodtager
        /// </summary>
        /// <param name="initial">Korrekt emailadresse</param>
        /// <param name="status">Information om email modtager</param>
        public CarbonCopying(string initial, int status)
        {
            _initial = initial;
            _status = status;
        }
        /// <summary>
        /// Senders emaildresse
        /// </summary>
        public string Initial => _initial;
        /// <summary>
        /// Status for email modtageren
        /// </summary>
        public int Status => _status;
    }
    /// <summary>
    /// Information til DocumentStructure om andre deltagere end det aktuelle Reference nummer
    /// </summary>
    public class CarbonCopyingCollction :List<CarbonCopying> 
    {
        /// <summary>
        /// Add CarbonCopy to memberlist
        /// </summary>
        /// <param name="item"></param>
        public new void Add(CarbonCopying item)
        {
            base.Add(item);
        }
        /// <summary>
        /// hvis der ikke er registeret CarbonCopys returneres string empty
        /// </summary>
        /// <returns></returns>
        public String ToString()
        {
            // No recipients gives an empty string, not a bare "Cc: ".
            if (Count == 0) return String.Empty;
            string ccParties = "Cc: ";
            foreach(CarbonCopying cp in this)
            {
                // Status 0 prefixes "-", status 2 prefixes "+", and any other status adds no mark;
                // the initials are joined with no separator.
                switch (cp.Status)
                {
                    case 0: ccParties += "-"; break;
                    case 2: ccParties += "+";break;
                }
                ccParties += cp.Initial;
            } 
                return ccParties;
        }
    }
}
