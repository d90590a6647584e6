/*
 * Holds language text entries loaded page by page from a `LogicMivaTra` source and looks them up
 * by numeric id. A lookup can also fill '%' placeholders from an argument array. The parameterless
 * constructor leaves the source null, so `LoadTable` does nothing until contents are copied in
 * with `Update`.
 */
namespace Dorvero.Core.MivaTra.Library
{
    using DorveroParameter;
    using DorveroParameter.Library;
    using System.Collections.Generic;
    using System.Linq;

    public class LanguageCollection : List<pLanguage>
    {
        public LanguageCollection()
        {
        }

        public LanguageCollection(LogicMivaTra mivaTra)
        {
            _mivaTra = mivaTra;
            LoadTable();
        }
        
        private LogicMivaTra _mivaTra;

        private Debugging.Log Debuglog { get; } = Debugging.Log.GetInstance();
        
        public LogicMivaTra MivaTra
        {
            get { return _mivaTra; }
        }
        
        /// <summary>
        /// Pages are fetched with an increasing counter from 0 until a page holds fewer than 500
        /// entries, so a page of exactly 500 always triggers one more fetch. Entries with an empty
        /// key or value are skipped. Nothing is cleared first and duplicates are not checked, so
        /// calling this again appends a second copy.
        /// </summary>
        public void LoadTable()
        {
            if (MivaTra == null)
                return;

            Debuglog.Message("#GetLanguageTable");

            int counter = 0;
            while (true)
            {
                LogicDorveroParameter languageTable = MivaTra.GetLanguageTable(counter);
                foreach (var item in languageTable.ListItems)
                {
                    if (!string.IsNullOrEmpty(item.Key) && !string.IsNullOrEmpty(item.Value))
                        Add(new pLanguage(item.Key, item.Value));
                }

                if (languageTable.ListItems.Count < 500)
                    break;

                counter++;
            }
        }
        
        /// <summary>
        /// The first entry with the id wins. A missing id yields "TXT-" plus the id, e.g. "TXT-42",
        /// instead of null.
        /// </summary>
        public string GetString(int id)
        {
            var lp = Find(lp1 => lp1.Id == id);
            if (lp == null)
                return string.Format("TXT-{0}", id);

            return lp.Text;
        }
        
        /// <summary>
        /// Each '%' is replaced, left to right, by the next array element. Once the array is used
        /// up, further '%' characters stay as they are; e.g. "% of %" with { "3" } gives "3 of %".
        /// </summary>
        public string GetString(int id, string[] list)
        {
            string tmp = GetString(id);
            string sBack = string.Empty;
            int iCounter = 0;

            for (int i = 0; i < tmp.Length; i++)
            {
                if (tmp[i] == '%' && iCounter < list.Count())
                    sBack += list[iCounter++];
                else
                    sBack += tmp[i].ToString();
            }

            return sBack;
        }

        public void Update(LanguageCollection collection)
        {
            Clear();
            AddRange(collection);
        }
    }
}
