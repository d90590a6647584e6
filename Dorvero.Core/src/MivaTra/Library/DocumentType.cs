/*
 * Describes a document type with a code, a description, three flags and a color value. It can be
 * built from string flags or from booleans plus a color code. The trailing spaces of the code and
 * description are trimmed either way, and UpdateDocumentItem can later replace all three flags at
 * once.
 */
using Dorvero.Core.Constants;
using System;
namespace Dorvero.Core.MivaTra.Library
{
    public class DocumentType
    {
        public string Code { get; private set; }
        public string Description { get; private set; }
        public bool Update { get; private set; }
        public bool Aktiv { get; private set; }
        public bool Default { get; private set; }
        public int ColorCode { get; private set; }



        /// <summary>
        /// This form leaves ColorCode at 0.
        /// </summary>
        public DocumentType(string _code, string _description, string _update, string _aktiv, string _default)
        {
            Code = _code.TrimEnd();
            Description = _description.TrimEnd();

            // Only the first character is checked, so "1" or "10" gives true and "0" gives false;
            // an empty string throws IndexOutOfRangeException.
            if (_update[0] == '1') Update = true;
            if (_aktiv[0] == '1') Aktiv = true;
            if (_default[0] == '1') Default = true;
        }

        public DocumentType(string _code, string _description, Boolean _update, Boolean _aktiv, Boolean _default, string colorCode)
        {
            Code = _code.TrimEnd();
            Description = _description.TrimEnd();

            Update = _update;
            Aktiv = _aktiv;
            Default = _default;
            // The color string is converted by GetColorInt, with bounds spanning the whole int
            // range.
            ColorCode = Functions.GetColorInt(colorCode, int.MinValue, int.MaxValue);
        }

        public void UpdateDocumentItem(bool _update, bool _aktiv, bool _default)
        {
            Update = _update;
            Aktiv = _aktiv;
            Default = _default;
        }
    }
}
