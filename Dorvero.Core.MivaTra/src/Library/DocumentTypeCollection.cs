/*
 * Loads document type definitions from the server by consecutive id and offers lookup by code or
 * by description. Each DocumentType stores a trimmed code and description with Update, Aktiv and
 * Default flags. GetDocumentTypes decodes those flags from a numeric type field, and Items exposes
 * only the active types.
 */
using Dorvero.Core.Constants;
using Dorvero.Core.Constants.Library;
using Dorvero.Core.Debugging;
using Dorvero.Core.MivaTra;
using System;
using System.Collections.Generic;

namespace Dorvero.Core.MivaTra.Library
{
    public class DocumentType
    {
        public string Code { get; private set; }
        public string Description { get; private set; }
        public bool Update { get; private set; } = false;
        public bool Aktiv { get; private set; } = false;
        public bool Default { get; private set; } = false;
        public int ColorCode { get; private set; }
        /// <summary>
        /// Each flag string must hold at least one character, and only a leading '1' sets that
        /// flag. ColorCode stays 0 with this constructor.
        /// </summary>
        public DocumentType(string _code, string _description, string _update, string _aktiv, string _default)
        {
            Code = _code.TrimEnd();
            Description = _description.TrimEnd();
            if (_update[0] == '1') Update = true;
            if (_aktiv[0] == '1') Aktiv = true;
            if (_default[0] == '1') Default = true;
        }
        public DocumentType(string _code, string _description, bool _update, bool _aktiv, bool _default, string colorCode)
        {
            Code = _code.TrimEnd();
            Description = _description.TrimEnd();
            Update = _update;
            Aktiv = _aktiv;
            Default = _default;
            // Converted through Functions.GetColorInt, with the full int range as limits.
            ColorCode = Functions.GetColorInt(colorCode, Int32.MinValue, Int32.MaxValue);
        }


        /// <summary>
        /// Changes only the three flags; code, description and color are left alone.
        /// </summary>
        public void UpdateDocumentItem(bool _update, bool _aktiv, bool _default)
        {
            Update = _update;
            Aktiv = _aktiv;
            Default = _default;
        }
    }

    public class DocumentTypeCollection : List<DocumentType>
    {
        private LogicMivaTra _mivaTra;
        private Log Debuglog { get; } = Log.GetInstance();
        public DocumentTypeCollection(LogicMivaTra mivaTra)
        {
            _mivaTra = mivaTra;
        }
        public LogicMivaTra MivaTra { get => _mivaTra; }

        /// <summary>
        /// Builds a new filtered list on every read, holding only types with Aktiv set.
        /// </summary>
        private List<DocumentType> Items { get => FindAll(x => x.Aktiv.Equals(true)); }

        public void GetDocumentTypes()
        {
            int nr = 1;
            // Five consecutive empty ids end the scan, and any stored record resets the count.
            int cuntEmpty = 5;
            bool Update = false;
            bool Aktiv = false;
            bool Defaul = true;
            while (cuntEmpty > 0)
            {
                var dorveroParameter = MivaTra.GetDocumentTypeById(nr);
                // Advanced right after the call, so the ids run 1, 2, 3 and every continue moves
                // on to the next one.
                nr++;

                if (string.IsNullOrEmpty(dorveroParameter.AktivUnit.Fields[0].Value) && string.IsNullOrEmpty(dorveroParameter.AktivUnit.Fields[1].Value.Trim()))
                {
                    cuntEmpty--;
                }
                else
                {
                    // An empty field 0 with text in field 1 is skipped and does not count as
                    // empty.
                    if (string.IsNullOrEmpty(dorveroParameter.AktivUnit.Fields[0].Value) && dorveroParameter.AktivUnit.Fields[1].Value.Trim().Length > 0)
                    {
                        continue;
                    }
                    cuntEmpty = 5;
                    if (string.IsNullOrEmpty(dorveroParameter.AktivUnit.Fields[2].Value))
                    {
                        // An empty type field means the entry is stored with all three flags
                        // false.
                        Add(new DocumentType(dorveroParameter.AktivUnit.Fields[0].Value, dorveroParameter.AktivUnit.Fields[1].Value, false, false, false, dorveroParameter.AktivUnit.Fields[3].Value));
                    }
                    else
                    {
                        // A type field that does not start with a digit is dropped.
                        if (!System.Char.IsNumber(dorveroParameter.AktivUnit.Fields[2].Value[0]))
                        {
                            continue;
                        }
                        int type = Functions.GetIntValue(dorveroParameter.AktivUnit.Fields[2].Value, 0);
                        Update = false;
                        Aktiv = false;
                        // Type 1 gives Update only and type 2 gives Update and Aktiv; anything
                        // else leaves both false. For example, "2" yields an active, updatable
                        // type.
                        switch (type)
                        {
                            case 1: Update = true; break;
                            case 2: Update = true; Aktiv = true; break;
                        }
                        Add(new DocumentType(dorveroParameter.AktivUnit.Fields[0].Value, dorveroParameter.AktivUnit.Fields[1].Value, Update, Aktiv, Defaul, dorveroParameter.AktivUnit.Fields[3].Value));
                    }
                }
            }
            // Logs the active count from Items against all stored types.
            Debuglog.Message($"DocumentTypes Aktiv: {Items.Count} Total Count: {Count}");
        }

        public DocumentType GetCategorieByCode(string categorieCode)
        {
            DocumentType categorie;
            try
            {
                // The match is exact and case-sensitive. With no match, Find returns null and that
                // null is passed back to the caller.
                categorie = Find(x => x.Code.Equals(categorieCode));
            }
            catch (ArgumentNullException e)
            {
                throw new MivaTraException($"DocumentType {categorieCode} Not Fount", e);
            }
            return categorie;
        }
        /// <summary>
        /// Exact match on Description. No match makes .Code throw NullReferenceException, which the
        /// catch below turns into a MivaTraException.
        /// </summary>
        public string GetCategorieCodeByName(string categorieName)
        {
            string code;
            try
            {
                code = Find(x => x.Description.Equals(categorieName)).Code;
            }
            catch (Exception e) when (e is ArgumentNullException || e is NullReferenceException)
            {
                throw new MivaTraException($"DocumentType {categorieName} Not Fount", e);
            }
            return code;
        }
    }
}
