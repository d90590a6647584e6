/*
 * Builds the dictionary type list from LogicMivaTra when constructed. For each new entry it
 * registers a dictionary with the session's LibreOffice helper and, when that dictionary's files
 * are not available, downloads them in the background. GetOrUpdateDictionaryTypes clears the list
 * and probes ids from 1 until two blank records come with no accepted one in between. Lookups
 * return the entry for a code, for a code and priority, or the first entry of a priority.
 */
using Dorvero.Core.MivaTra.CognitiveServices;
using Dorvero.Core.MivaTra.DorveroParameter;
using Dorvero.Core.Session;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;

namespace Dorvero.Core.MivaTra.Library
{
    public class DictionaryTypeCollection : List<DictionaryType>
    {
        [Description("Occurs when an DictionaryType is added to the list")]
        public event EventHandler<DictionaryTypeEventArgs> DictionaryItemAdded;

        protected virtual void OnDictionaryItemAdded(DictionaryType type)
        {
            DictionaryItemAdded?.Invoke(this, new DictionaryTypeEventArgs(type));
        }

        public LogicMivaTra MivaTra { get; }
        public Priority Priority { get; }

        public DictionaryTypeCollection(Priority priority, LogicMivaTra mivaTra)
        {
            Priority = priority ?? throw new ArgumentNullException("priority");
            MivaTra = mivaTra;
            // The handler is subscribed before the initial load so that the items from that load
            // are registered too; moving this below the load would skip them.
            DictionaryItemAdded += DictionaryTypeCollection_DictionaryItemAdded;

            GetOrUpdateDictionaryTypes();
        }

        private void AddItem(string code, string description, string code1_Culture, string code2_webFolder,
            string code3_webFile, Priority priority)
        {
            // A duplicate code is ignored and raises no event, so the first record with a code
            // wins.
            if (GetByCode(code) == null)
            {
                DictionaryType type = new DictionaryType(code, description, code1_Culture, code2_webFolder, code3_webFile, priority);

                Add(type);
                // AddItem raises the event itself because Add here is the plain List.Add.
                OnDictionaryItemAdded(type);
            }
        }

        private void DictionaryTypeCollection_DictionaryItemAdded(object sender, DictionaryTypeEventArgs e)
        {
            Dictionary item = new Dictionary(e.Dictionary.Culture_Code1, e.Dictionary.WebFolder_Code2,
                e.Dictionary.WebFile_Code3, e.Dictionary.Label);

            Priority.SessionLogic.LibreOffice.Dictionary.Add(item);

            if (!Priority.SessionLogic.LibreOffice.Available(item.Path, item.WordFile))
            {
                // The download runs on the thread pool and is not awaited, so the constructor can
                // return before the files exist.
                Task.Run(() =>
                {
                    Priority.SessionLogic.LibreOffice.DownloadOrUpdate(item.Path, item.WordFile, item.RuleFile);
                });
            }
        }

        public DictionaryType GetByCode(string code)
        {
            return Find(x => x.Code == code);
        }

        public DictionaryType GetByCode(string code, Priority priority)
        {
            return Find(x => x.Code == code && x.Priority == priority);
        }

        public DictionaryType GetDefault(Priority priority)
        {
            List<DictionaryType> item = FindAll(x => x.Priority == priority);

            // Returns null when the priority has no entries; otherwise it returns the earliest one
            // in load order.
            if (item.Count() == 0) return null;

            return item.First();
        }

        public void GetOrUpdateDictionaryTypes()
        {
            Clear();
            int index = 1;
            // Two blank records in a row end the scan.
            int errorCount = 2;
            while (errorCount > 0)
            {
                LogicDorveroParameter parameter = MivaTra.GetDictionaryById(index);
                index += 1;

                // A blank code and a blank label spend the budget; a record with a blank code but
                // some label is skipped without touching it.
                if (string.IsNullOrEmpty(parameter.AktivUnit.Fields[0].Value) && string.IsNullOrEmpty(parameter.AktivUnit.Fields[1].Value.Trim()))
                {
                    errorCount -= 1;
                    continue;
                }
                if (string.IsNullOrEmpty(parameter.AktivUnit.Fields[0].Value) && parameter.AktivUnit.Fields[1].Value.Trim().Length > 0)
                {
                    continue;
                }
                errorCount = 2;

                // A record without a culture value is skipped, but it has already refilled the
                // budget, so it still counts as found.
                if (string.IsNullOrEmpty(parameter.AktivUnit.Fields[2].Value))
                {
                    continue;
                }

                AddItem(parameter.AktivUnit.Fields[0].Value.Trim(), parameter.AktivUnit.Fields[1].Value.Trim(),
                    parameter.AktivUnit.Fields[2].Value.Trim(), parameter.AktivUnit.Fields[3].Value.Trim(),
                    parameter.AktivUnit.Fields[4].Value.Trim(), Priority);

            }


        }

    }
}
