using System.Collections.Generic;
using System;

using Dorvero.Core.Constants;


namespace Dorvero.Core.MivaTra.SqlCreater.Library
{
    /// <summary>
    /// <see cref="System.Collections.Generic.List{SqlItem}"/>
    /// </summary>
    public class SqlItemCollection : List<SqlItem>
    {
        /// <summary>
        /// Liefert der Core der Erweiterung anhand seine Eigenschaften
        /// </summary>
        /// <remarks>Benötigt für Funktionalität.</remarks>
        public LogicSqlCreater LogicSqlCreater
        {
            get; private set;
        }

        public SqlItemCollection(LogicSqlCreater logicSqlCreater)
        {
            // A creator is required. Null throws immediately instead of failing later.
            this.LogicSqlCreater = logicSqlCreater ?? throw new ArgumentNullException(nameof(LogicSqlCreater));
        }

        /// <summary>
        /// Fügt der Sammlung einen neuen Eintrag hinzu
        /// </summary>
        public void Add(SqlItem item)
        {
            base.Add(item);
        }
        /// <summary>
        /// Gibt der Eintrag zurück der dem Kriterium entspricht
        /// </summary>
        /// <param name="text">Das gesuchte Feldname</param>
        /// <returns>Den Eintrag als <see cref="SqlItem"/> oder Null</returns>
        public SqlItem GetItem(string text)
        {
            // Matches labels that start with the text, so "ART" finds "ARTNR". Only the first
            // match in insertion order is returned.
            return this.Find(x => x.Label.IndexOf(text) == 0);
        }
    }


}
