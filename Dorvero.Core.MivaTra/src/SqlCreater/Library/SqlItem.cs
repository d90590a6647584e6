using Dorvero.Core.Constants;
using System;
using System.Collections.Generic;

namespace Dorvero.Core.MivaTra.SqlCreater.Library
{
    /// <summary>
    /// Eintrag für ein Feldname
    /// </summary>
    public class SqlItem
    {
        public string Label { get; private set; } = string.Empty;

        public string Class { get; private set; } = string.Empty;

        public string Group { get; private set; } = string.Empty;

        public string Storage { get; private set; } = string.Empty;

        public string Table { get; private set; } = string.Empty;

        public string Extension { get; private set; } = string.Empty;

        public string Set { get; private set; } = string.Empty;

        public string Variant { get; private set; } = string.Empty;

        public string Redefines { get; private set; } = string.Empty;

        public string Key { get; private set; } = string.Empty;

        public int MaxSize { get; private set; } = 9999;

        public int EditCode { get; private set; } = 0;

        public int NumCount { get; private set; } = 0;

        public string FeltTypeA { get; private set; } = string.Empty;

        public string EditCodeA { get; private set; } = string.Empty;

        public string FeltInformation { get; private set; } = string.Empty;

        public SqlItem(string line)
        {
            // Lines at least 123 characters long carry the extended fields at columns 64 to 122.
            // Shorter lines only fill columns 4 to 63, and the extended fields stay empty.
            var militaryFieldFormat = 123;
            // On long lines the 8 characters at 67 are appended to the label. For example, "ART"
            // plus "NR" gives "ARTNR", so lookups must use the combined text.
            Label = line.Substring(4, 20).TrimEnd() + (line.Length >= militaryFieldFormat ? line.Substring(67, 8).TrimEnd() : string.Empty);
            Class = line.Substring(24, 1);
            Group = line.Substring(25, 2);
            Storage = line.Substring(27, 4);
            Table = line.Substring(31, 2);
            Extension = line.Substring(33, 1);
            Set = line.Substring(34, 2);
            Variant = line.Substring(36, 4);
            Redefines = line.Substring(40, 2);
            // Key is not trimmed, so it keeps all 24 characters. It is compared with SqlTable.Key,
            // which is right-padded to 24, so trailing spaces matter.
            Key = line.Length >= militaryFieldFormat ? line.Substring(99, 24).PadLeft(24, ' '): string.Empty ;
            MaxSize = Dorvero.Core.Constants.Functions.GetIntValue(line.Substring(48, 4), 0);
            // A size of zero, a negative size or an unparsable size falls back to 9999, so MaxSize
            // is always positive.
            if (!(MaxSize > 0)) MaxSize = 9999;
            EditCode = Dorvero.Core.Constants.Functions.GetIntValue(line.Substring(52, 4), 0);
            NumCount = Dorvero.Core.Constants.Functions.GetIntValue(line.Substring(60, 4), 0);
            FeltTypeA = line.Length >= militaryFieldFormat ? line.Substring(64, 1) : string.Empty;
            EditCodeA = line.Length >= militaryFieldFormat ? line.Substring(65, 1) : string.Empty;
            FeltInformation = line.Length >= militaryFieldFormat ? line.Substring(75, 24).TrimEnd() : string.Empty;
        }
        /// <summary>
        /// Gibt die Informationen an der Feldname
        /// </summary>
        public string Title
        {
            get
            {
                // For example, Label "ARTNR" with FeltInformation "Artikel" gives "ARTNR
                // (Artikel)".
                return string.IsNullOrEmpty(FeltInformation) ? Label : Label + " (" + FeltInformation + ")";
            }
        }
        /// <summary>
        /// Gibt der SchlüssenCode für ein Dorvero Feldname zurück
        /// </summary>
        public string DorveroKey
        {
            get
            {
                // PadLeft only widens fields that are too short. The Substring calls above already
                // give these exact widths, so the key is always 18 characters.
                return Class.PadLeft(1) + Group.PadLeft(2) + Storage.PadLeft(4) + Table.PadLeft(2) + Extension.PadLeft(1) + Set.PadLeft(2) + Variant.PadLeft(4) + Redefines.PadLeft(2);
            }
        }
        /// <summary>
        /// Gibt der SchlüssenCode für ein Dorvero Feldname zurück 
        /// </summary>
        public string TableId
        {
            get
            {
                // Same layout as DorveroKey, but with the four Storage characters replaced by
                // spaces. All fields of one table therefore share one id.
                return Class.PadLeft(1) + Group.PadLeft(2) + "    " + Table.PadLeft(2) + Extension.PadLeft(1) + Set.PadLeft(2) + Variant.PadLeft(4) + Redefines.PadLeft(2);
            }
        }
        /// <summary>
        /// Gibt zurück ob die Feldname ein Schlüssenfelt ist
        /// </summary>
        public bool IsMasterKey
        {
            get
            {
                // Fields whose Storage is "NEXT" belong to the master table and not to the table
                // named by their Key.
                return Storage.Equals("NEXT");
            }
        }

        public bool IsCalender
        {
            get
            {
                // Returns false when EditCodeA is empty, which is the case for lines shorter than 123
                // characters. Only lowercase 'd' is accepted; lowercase 'u' is not.
                return !string.IsNullOrEmpty(this.EditCodeA) && ((this.EditCodeA[0] == 'D' || this.EditCodeA[0] == 'd') || this.EditCodeA[0] == 'U');
            }
        }
        /// <summary>
        /// Prüft ob ein bestimter Text in dem Feldname steht.
        /// </summary>
        /// <param name="text">Text der in den Feldname vorhanden sein soll.</param>
        /// <returns>Wahr wenn der Feldname der Text enthällt, andernfalls falsch</returns>
        public bool IsValid(string text)
        {
            // An empty or null filter matches every item. Otherwise the match is a
            // case-insensitive substring test against Title.
            if (string.IsNullOrEmpty(text))
                return true;
            else if (!(this.Title.ToLower().IndexOf(text.ToLower()) < 0))
                return true;
            else
                return false;
        }
        /// <summary>
        /// Gibt den DORVERO-Schlüsselcode als String zurück
        /// </summary>
        public override string ToString()
        {
            return DorveroKey + " : " + Title;
        }
    }

    public class SqlListItem
    {
        public int listIndex { get; set; }

        public SqlListItem(int index)
        {
            this.listIndex = index;
        }
    }


    public class SqlListGroup
    {
        public List<SqlListItem> ListItemA { get; set; }

        public SqlListGroup()
        {
            this.ListItemA = new List<SqlListItem>();
        }
    }
}
