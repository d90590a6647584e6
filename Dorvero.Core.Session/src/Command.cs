/*
 * Runs each session request through a new LogicMivaTra built from a parameter and the owning
 * Priority's key account, so Command keeps no state apart from that Priority. Menu lookups store
 * the chosen item as Priority.Menu.LastUsedItem before they ask for a list or a form. The
 * QuickTran overloads all lead to one method. It maps a transaction code to a form, either through
 * the menu or through a first-letter fallback, and reports a missing menu item through the
 * QuickTranError event instead of throwing. RequestHelp turns a field into a screen position and a
 * search text, and retries once with the other search mode when the reply is empty.
 */
using Dorvero.Core.Constants;
using Dorvero.Core.MivaTra;
using Dorvero.Core.MivaTra.Compose.Library;
using Dorvero.Core.MivaTra.Library;
using Dorvero.Core.MivaTra.DorveroParameter;
using Dorvero.Core.MivaTra.DorveroParameter.Library;
using System;
using System.Collections.Generic;
using System.Linq;
using static Dorvero.Core.Constants.Functions;

namespace Dorvero.Core.Session
{
    public class Command
    {
        /// <summary>
        /// Raised only on the QuickTran path, when a non-system call names a transaction that has
        /// no base menu item; the caller then gets null instead of a parameter.
        /// </summary>
        public event EventHandler<QuickTranErrorEventArgs> QuickTranError;

        protected virtual void OnQuickTranError(int errorNo, int errorType, string errorMsg)
        {
            QuickTranError?.Invoke(this, new QuickTranErrorEventArgs(errorNo, errorType, errorMsg));
        }


        public Command(Priority priority)
        {
            // The Priority is required, because every method reads its parameter, key account,
            // menu or language.
            Priority = priority ?? throw new ArgumentNullException(nameof(Priority));
        }

        public Priority Priority { get; }

        /// <summary>
        /// Unlike ItemLookUp, this asks for a list rather than a form, and sends the input value as
        /// the filter.
        /// </summary>
        public LogicDorveroParameter ItemLoopUpList(ParameterMenuItem menuItem, string inputValue)
        {
            Priority.Menu.LastUsedItem = menuItem;
            LogicMivaTra logic = new LogicMivaTra(Priority.Parameter, Priority.KeyAccount);
            return logic.RequestListByMenu(menuItem, inputValue);
        }
        public LogicDorveroParameter ItemLookUp(ParameterMenuItem item)
        {
            Priority.Menu.LastUsedItem = item;
            LogicMivaTra logic = new LogicMivaTra(Priority.Parameter, Priority.KeyAccount);
            return logic.RequestFormByMenu(item);
        }
        public LogicDorveroParameter ItemLookUp(ParameterMenuItem item, string input)
        {
            // Sends an empty control value, an empty sender and an empty reply list.
            return ItemLookUp(item, input, string.Empty, string.Empty, new List<qReply>());
        }
        public LogicDorveroParameter ItemLookUp(ParameterMenuItem item, string input, pCtrl ctrl, string sender) => ItemLookUp(item, input, ctrl, sender, new List<qReply>());
        public LogicDorveroParameter ItemLookUp(ParameterMenuItem item, string input, pCtrl ctrl, string sender, List<qReply> replies)
        {
            string ctrlValue = string.Empty;
            // A null control becomes an empty string, so the string overload never receives null
            // from this path.
            if (ctrl != null)
                ctrlValue = ctrl.Value;
            return ItemLookUp(item, input, ctrlValue, sender, replies);
        }
        public LogicDorveroParameter ItemLookUp(ParameterMenuItem item, string input, string ctrl, string sender, List<qReply> replies)
        {
            Priority.Menu.LastUsedItem = item;
            LogicMivaTra logic = new LogicMivaTra(Priority.Parameter, Priority.KeyAccount);
            return logic.RequestFormByMenu(item, input, ctrl, sender, replies);
        }

        public LogicDorveroParameter QuickTran(string value)
        {
            return QuickTran(Priority.Parameter, value);
        }
        public LogicDorveroParameter QuickTran(LogicDorveroParameter dorveroParameter, string value)
        {
            // The first four characters are the transaction code and the rest is the search value:
            // "AB12xyz" gives "AB12" and "xyz". A value shorter than four characters makes
            // Substring throw. Here systemCall is true when the priority number of this session's
            // own parameter, not the passed one, is other than 1.
            return QuickTran(dorveroParameter, value.Substring(0, 4), value.Substring(4), !(Priority.Parameter.Priority.Number is 1));
        }
        public LogicDorveroParameter QuickTran(string value, bool systemCall)
        {
            return QuickTran(Priority.Parameter, value, systemCall);
        }

        public LogicDorveroParameter QuickTran(LogicDorveroParameter dorveroParameter, string value, bool systemCall)
        {
            // Splits the value the same way, but the caller decides whether this is a system call.
            return QuickTran(dorveroParameter, value.Substring(0, 4), value.Substring(4), systemCall);
        }

        public LogicDorveroParameter QuickTran(string tran, string seatchValue)
        {
            return QuickTran(Priority.Parameter, tran, seatchValue);
        }

        public LogicDorveroParameter QuickTran(LogicDorveroParameter dorveroParameter, string tran, string seatchValue)
        {
            // Here systemCall is true only when the priority number of this session's own
            // parameter is 1.
            return QuickTran(dorveroParameter, tran, seatchValue, Priority.Parameter.Priority.Number == 1);
        }

        public LogicDorveroParameter QuickTran(LogicDorveroParameter dorveroParameter, string tran, string seatchValue, bool systemCall)
        {
            LogicMivaTra logic = new LogicMivaTra(dorveroParameter, Priority.KeyAccount);

            // A null result means the code is not a base menu item, and what follows then depends
            // on systemCall.
            ParameterMenuItem menuItem = Priority.Menu.BaseMenuItem(tran);

            // Only non-system calls are refused. Error 407 takes its text from the session's
            // language collection and is raised as an event instead of an exception.
            if (false.Equals(systemCall) && menuItem == null)
            {
                OnQuickTranError(407, 64, Priority.Language.GetString(407));
                return null;
            }

            string trx = string.Empty;
            // System calls without a menu item fall back on the first letter of the code. H, h,
            // J/j and E/e each pick a fixed form and replace the search value with the rest of the
            // code plus Version.ComparySystemName. For example, "H123" uses form 533 with "123"
            // followed by that name. Any other letter passes the code on unchanged. An empty code
            // throws at tran[0].
            if (menuItem == null)
            {
                int formId = -1;
                switch (tran[0])
                { 
                    case 'H':
                        formId = 533;
                        trx = ConvertFormId(formId);
                        seatchValue = tran.Substring(1);
                        seatchValue += Priority.Parameter.Version.ComparySystemName;
                        break;
                    case 'h':
                        formId = 936;
                        trx = ConvertFormId(formId);
                        seatchValue = tran.Substring(1);
                        seatchValue += Priority.Parameter.Version.ComparySystemName;
                        break;
                    case 'J':
                    case 'j':
                        formId = 559;
                        trx = ConvertFormId(formId);
                        seatchValue = tran.Substring(1);
                        seatchValue += Priority.Parameter.Version.ComparySystemName;
                        break;
                    case 'E':
                    case 'e':
                        formId = 200;
                        trx = ConvertFormId(formId);
                        seatchValue = tran.Substring(1);
                        seatchValue += Priority.Parameter.Version.ComparySystemName;
                        break;
                    default:
                        trx = tran;
                        break;
                }
            }
            else
            {
                // With a menu item, the form comes from its Layout and the search value stays as
                // the caller gave it.
                trx = ConvertFormId(menuItem.Layout);
            }

            return logic.QuickTran(dorveroParameter, trx, seatchValue, "TForm6");
        }

        public LogicDorveroParameter GetForm(LogicDorveroParameter dorveroParameter, string formId) => GetForm(dorveroParameter, formId, string.Empty);

        /// <summary>
        /// Unlike ItemLookUp, this leaves Menu.LastUsedItem unchanged.
        /// </summary>
        public LogicDorveroParameter GetForm(LogicDorveroParameter dorveroParameter, string formId, string key)
        {
            LogicMivaTra logic = new LogicMivaTra(dorveroParameter, Priority.KeyAccount);

            return logic.QuickTran(dorveroParameter, formId, key);
        }

        public LogicDorveroParameter RequestDocu(LogicDorveroParameter parameter, int FormId, ParameterField field)
        {
            // Only a positive FormId replaces the active unit's form number; zero or a negative
            // value keeps the current one.
            if (FormId > 0)
                parameter.AktivUnit.Form.Number = FormId;

            return RequestHelp(parameter, field, false, false, true);
        }

        public LogicDorveroParameter RequestHelp(LogicDorveroParameter parameter, ParameterField field)
        {
            return RequestHelp(parameter, field, false, false, false);
        }

        public LogicDorveroParameter RequestHelp(LogicDorveroParameter parameter, ParameterField field, bool altSeatch)
        {
            return RequestHelp(parameter, field, altSeatch, false, false);
        }

        public LogicDorveroParameter RequestHelp(LogicDorveroParameter parameter, ParameterField field, bool altSeatch, bool doubleLoop)
        {
            return RequestHelp(parameter, field, altSeatch, doubleLoop, false);
        }

        public LogicDorveroParameter RequestHelp(LogicDorveroParameter parameter, ParameterField field, bool altSeatch, bool doubleLoop, bool docuRun)
        {
            LogicMivaTra logic = new LogicMivaTra(parameter, Priority.KeyAccount);
            

            int mapPos = 0;
            // The active unit's primary key is sent even when no field is given.
            string resetKey = parameter.AktivUnit.Fields.PrimaryKey;
            string seatch = string.Empty;
            string resetMap = string.Empty;
            string resetDescription = string.Empty;
            // Every help request carries the parameter's PAR value as a trailer named par.
            List<Trailer> addl = new List<Trailer> { new Trailer("par", parameter.PAR.ToString()) };

            if (field!=null)
            {
                // The field's grid position is flattened row by row using the work-area width. For
                // example, Y 3, X 10 and a width of 80 give 3 * 80 + 10 = 250. Without a field,
                // position 0 is sent with an empty search and an empty reset map.
                mapPos = (field.Y * parameter.AktivUnit.Form.WorkArea.X) + field.X;
                seatch = field.DorveroValue;
                // The alternative search mode puts '=' in front of the field value.
                if (altSeatch) seatch = '=' + field.DorveroValue;
                // Walks back to the nearest earlier non-button field and uses its value as the
                // reset map. The loop also checks index 0, so the first field can be used.
                for (int i = parameter.AktivUnit.Fields.IndexOf(field) - 1; i >= 0; i--)
                {
                    if (parameter.AktivUnit.Fields[i].Type == ParameterFieldType.Button)
                        continue;

                    resetMap = parameter.AktivUnit.Fields[i].DorveroValue;
                    break;
                }
            }

            // A documentation run passes the extra argument 4 and returns at once, without the
            // empty-result retry.
            if (docuRun) return logic.LoadFieldHelp(mapPos, resetKey, seatch, resetMap, resetDescription, addl, 4);

            LogicDorveroParameter responseParameter = logic.LoadFieldHelp(mapPos, resetKey, seatch, resetMap, resetDescription, addl);

            // If the form type is not 12 and the first reply has no list items, the request runs
            // once more with the search mode flipped. doubleLoop set to true stops a third call,
            // and the retry's reply is returned even when it is also empty.
            if (parameter.AktivUnit.Form.Type != 12 && responseParameter.ListItems.Count < 1 && !doubleLoop)
                return RequestHelp(parameter, field, !altSeatch, true);

            return responseParameter;
        }


        public LogicDorveroParameter GetPageByIndex(LogicDorveroParameter parameter, int pageIndex)
        {
            // Pages are loaded through a new LogicMivaTra built from the passed parameter, like
            // every other request here.
            LogicMivaTra logic = new LogicMivaTra(parameter, Priority.KeyAccount);

            LogicDorveroParameter responseParameter = logic.LoadFormByPageIndex(pageIndex);

            return responseParameter;
        }
    }
}
