/*
 * Loads text strings from paged language tables into a list and formats them by id. Given a
 * LogicMivaTra, the constructor loads every page at once. Without one, LoadTable does nothing and
 * the list stays empty until Update copies another collection in.
 */
using Dorvero.Core.MivaTra.DorveroParameter;
using Dorvero.Core.MivaTra.DorveroParameter.Library;
using System;
using System.Collections.Generic;
using System.Linq;
using Dorvero.Core.Debugging;

namespace Dorvero.Core.MivaTra.Library {
    public class LanguageCollection : List<pLanguage> {
        LogicMivaTra _mivaTra;

        private Log Debuglog { get; } = Log.GetInstance();
        public LanguageCollection() {
        }
        public LanguageCollection(LogicMivaTra mivaTra) {
            _mivaTra = mivaTra;
            LoadTable();
        }
        public LogicMivaTra MivaTra {
            get {
                return _mivaTra;
            }
        }
        public void LoadTable() {
            if (MivaTra == null) { return; }
            Debuglog.Message("#GetLanguageTable");

            int id = 0;

            while (true) {
                LogicDorveroParameter parameter = MivaTra.GetLanguageTable(id);
                foreach (var item in parameter.ListItems) {
                    if (string.IsNullOrEmpty(item.Key) || string.IsNullOrEmpty(item.Value)) {
                        continue;
                    }
                    Add(new pLanguage(item.Key, item.Value));
                }
                // A page with fewer than 500 entries is taken as the last one; entries skipped for
                // an empty key or value still count toward that total.
                if (parameter.ListItems.Count < 500) {
                    break;
                }
                id++;
            }
        }
        public string GetString(int id) {
            pLanguage item = Find(lp => lp.Id == id);
            if (item == null) {
                // A missing id yields a placeholder, so id 42 gives "TXT-42".
                return $"TXT-{id}";
            }
            return item.Text;
        }
        public string GetString(int id, string[] list) {
            string value = GetString(id);

            string result = string.Empty;
            int aktParameter = 0;

            // Each '%' takes the next list element in order, and once the list runs out the
            // remaining '%' stay literal, so "% of %" with ["3"] gives "3 of %".
            for (int i = 0; i < value.Length; i++) {
                if (value[i] == '%' && aktParameter < list.Count()) {
                    result = result + list[aktParameter];
                    aktParameter++;
                    continue;
                }
                result = result + value[i];
            }

            return result;
        }
        public void Update(LanguageCollection collection) {
            Clear();
            AddRange(collection);
        }

    }
}
