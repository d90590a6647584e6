/*
 * Loads document types into this list by reading ids from MivaTra in turn, then lets callers look
 * a type up by code or by description. For each id, fields 0, 1 and 3 of the active unit are
 * passed to DocumentType, and field 2 decides the type's flags.
 */
using Dorvero.Core.Constants;
using Dorvero.Core.Debugging;
using Dorvero.Core.MivaTra.DorveroParameter;
using System;
using System.Collections.Generic;

namespace Dorvero.Core.MivaTra.Library
{
    public class DocumentTypeCollection : List<DocumentType>
    {
        private LogicMivaTra _mivaTra;
        private Log Debuglog { get; } = Log.GetInstance();

        public DocumentTypeCollection(LogicMivaTra mivaTra)
        {
            _mivaTra = mivaTra;
        }

        public LogicMivaTra MivaTra
        {
            get { return _mivaTra; }
        }

        /// <summary>
        /// Returns only the active types; it is used for the log line.
        /// </summary>
        private List<DocumentType> Items
        {
            get { return FindAll(x => x.Aktiv.Equals(true)); }
        }

        /// <summary>
        /// Reads ids 1, 2, 3 and onward until five ids in a row have both field 0 and field 1
        /// blank, and any id with field 0 set resets that count. An id with a blank field 0 but a
        /// non-blank field 1 is skipped without changing the count. For example, with ids 1 to 3
        /// filled and 4 to 8 blank, reading stops after id 8.
        /// </summary>
        public void GetDocumentTypes()
        {
            int index = 1;
            int erro = 5;
            bool update = false;
            bool aktiv = false;
            bool _default = true;

            while (erro > 0)
            {
                LogicDorveroParameter parameter = MivaTra.GetDocumentTypeById(index);
                index += 1;
                if (string.IsNullOrEmpty(parameter.AktivUnit.Fields[0].Value) && string.IsNullOrEmpty(parameter.AktivUnit.Fields[1].Value.Trim()))
                {
                    erro -= 1;
                    continue;
                }
                if (string.IsNullOrEmpty(parameter.AktivUnit.Fields[0].Value) && parameter.AktivUnit.Fields[1].Value.Trim().Length > 0)
                {
                    continue;
                }
                erro = 5;

                // A blank status adds the type with all three flags false.
                if (string.IsNullOrEmpty(parameter.AktivUnit.Fields[2].Value) == true)
                {
                    Add(new DocumentType(parameter.AktivUnit.Fields[0].Value,
                        parameter.AktivUnit.Fields[1].Value,
                        false, false, false, parameter.AktivUnit.Fields[3].Value));
                    continue;
                }
                // A status that does not start with a digit skips the id without adding anything.
                if (!char.IsNumber(parameter.AktivUnit.Fields[2].Value[0]))
                {
                    continue;
                }
                int i = Functions.GetIntValue(parameter.AktivUnit.Fields[2].Value, 0);

                update = false;
                aktiv = false;

                // Status 1 marks update only, status 2 marks update and active, and any other
                // number leaves both false; the default flag is always true on this path.
                switch (i)
                {

                    case 1:
                        update = true;
                        break;
                    case 2:
                        update = true;
                        aktiv = true;
                        break;
                }
                Add(new DocumentType(parameter.AktivUnit.Fields[0].Value,
                    parameter.AktivUnit.Fields[1].Value, update,
                    aktiv, _default, parameter.AktivUnit.Fields[3].Value));
            }
            // Logs how many loaded types are active compared with the total.
            Debuglog.Message($"DocumentTypes Aktiv: {Items.Count} Total Count: {Count}");
        }

        /// <summary>
        /// Returns the first type whose Code equals the argument, or null when none matches.
        /// </summary>
        public DocumentType GetCategorieByCode(string categorieCode)
        {
            try
            {
                return Find(x => x.Code.Equals(categorieCode));
            }
            catch (ArgumentNullException e)
            {
                throw new MivaTraException("DocumentType " + categorieCode + " Not Fount", e);
            }
        }

        /// <summary>
        /// When no description matches, Find returns null and reading Code throws
        /// NullReferenceException, which is rethrown as MivaTraException naming the description.
        /// </summary>
        public string GetCategorieCodeByName(string categorieName)
        {
            try
            {
                return Find(x => x.Description.Equals(categorieName)).Code;
            }
            catch (NullReferenceException e)
            {
                throw new MivaTraException("DocumentType " + categorieName + " Not Fount", e);
            }
        }
    }
}
