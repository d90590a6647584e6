using System;
using System.Collections.Generic;
using System.Linq;
using Dorvero.Core.Constants;
using Dorvero.Core.MivaTra.Compose;
using Dorvero.Core.MivaTra.Compose.Library;
using Dorvero.Core.MivaTra.DorveroParameter;

namespace Dorvero.Core.MivaTra.SqlCreater.Library
{
    /// <summary>
    /// Liste der Verschiedenen Dorvero Dateien
    /// </summary>
    public class SqlTableCollection : List<SqlTable>
    {
        #region public Properties
        /// <summary>
        /// Liefert den Core der Erweiterung anhand seine Eigenschaften
        /// </summary>
        /// <remarks>Benötigt für Funktionalität.</remarks>
        public LogicSqlCreater LogicSqlCreater { get; private set; }
        
        public LogicMivaTra MivaTra { get; private set; }
        #endregion

        public SqlTableCollection(LogicSqlCreater logicSqlCreater, LogicMivaTra mivaTra)
        {
            this.LogicSqlCreater = logicSqlCreater ?? throw new ArgumentNullException(nameof(LogicSqlCreater));
            this.MivaTra = mivaTra;
        }

        /// <summary>
        /// Fügt der Tabelle ein Eintrag hinzu, sofern er nicht schon vorhanden ist
        /// </summary>
        /// <remarks>Der Tite (Name der Datei) wird vermer ermittelt</remarks>
        /// <param name="key">Key der Zieldatei</param>
        /// <param name="index">Index für GUID</param>
        public void Add(string key, int index) => this.Add(key, string.Empty, index);

        /// <summary>
        /// Fügt der Tabelle ein Eintrag hinzu, sofern er nicht schon vorhanden ist
        /// </summary>
        /// <param name="key">Key der Zieldatei</param>
        /// <param name="title">Name der Datei</param>
        /// <param name="index">Index für GUID</param>
        public void Add(string key, string title, int index)
        {
            // keys doppelt reinhauen nicht nötig
            var tableInProgrammCk = this.Find(x => { return x.Key.Equals(key.PadRight(24)); });
            // Duplicate keys are ignored silently, and the title and index of the first call are
            // kept.
            if (tableInProgrammCk != null) return;

            // neue table in programmCk mitteilen
            SqlTable table;

            if (string.IsNullOrEmpty(title))
            {
                //Int32 -> Char -> Unicode
                var languageCode = string.Empty;
                // The language suffix is only appended for a positive LanguageCode. It is the Page
                // value as a character followed by LanguageCode plus one.
                if (this.MivaTra.Parameter.Char.LanguageCode > 0)
                {
                    languageCode = $"{Convert.ToChar(this.MivaTra.Parameter.Char.Page)}{this.MivaTra.Parameter.Char.LanguageCode + 1}";
                }
                // Asks the server for the missing table title with one 24-character field. This
                // needs a working socket and blocks until Pipe returns.
                var logic = new LogicCompose() { 
                    Header = new Header("/get =", 0, "2,1," + key + languageCode) };
                logic.Field.Add(new Field(2690, 24, 24, 0, string.Empty));
                var parameter = new DorveroParameter.LogicDorveroParameter(
                    logic, this.MivaTra.DorveroSocket.Pipe(logic.ByteArray));
                // Throws when the answer contains no fields, so no table is added in that case.
                title = parameter.AktivUnit.Fields.First().Value;
            }

            table = new SqlTable(LogicSqlCreater, key, index, title);
            this.Add(table);
        }
        
        /// <summary>
        /// Ordnet den Eintrag der passenden Tabelle zu
        /// </summary>
        /// <param name="sqlItem">Eintrag der zugeordnet werden soll</param>
        public void AddSubItem(SqlItem sqlItem)
        {
            // An item is added only when its target table already exists. Tables must therefore be
            // added before their fields, or the fields are dropped.
            SqlTable table = null;
            if (sqlItem.IsMasterKey)
                table = this.Find(x => x.Key == Values.MasterTableName);
            else
                table = this.Find(x => x.Key == sqlItem.Key);
            if (table == null)
                return;
            table.SqlItems.Add(sqlItem);
        }

        /// <summary>
        /// Gibt die Anzahl der Einträge mit dem Feldname über alle Tabellen zurück
        /// </summary>
        public int GetWordCount(string label)
        {
            var count = 0;
            for (var tableId = 0; tableId < this.Count; tableId++)
            {
                // Uses exact label equality, unlike GetItem, which matches prefixes.
                count += this[tableId].SqlItems.FindAll(x => x.Label == label).Count;
            }
            return count;
        }

        /// <summary>
        /// Gibt den Index des gewollten Wortes zurück
        /// </summary>
        public int GetIndexByWord(int tabelId, string word)
        {
            // tabelId must be a valid position, or the indexer throws. The result is -1 when the
            // word is not found.
            var result = this[tabelId].SqlItems?.Find(x => x.Label == word);
            return result == null ? -1 : this[tabelId].SqlItems.IndexOf(result);
        }
    }

    
}
