/*
 * Groups the SqlItems of one table under a key, a display name and an index. The constructor pads
 * the key to 24 characters, matching the padded comparison SqlTableCollection uses. It also
 * creates an empty SqlItemCollection bound to the given LogicSqlCreater, which must not be null.
 */
using Dorvero.Core.Constants;
using System;

namespace Dorvero.Core.MivaTra.SqlCreater.Library
{
    public class SqlTable
    {

        #region Constructor
        public SqlTable(LogicSqlCreater logicSqlCreater, string key, int index, string name)
        {
            _key = key.PadRight(24) ?? "";
            _name = name;
            _index = index;
            _sqlItems = new SqlItemCollection(logicSqlCreater);
        }
        #endregion

        #region Public Properties
        public SqlItemCollection SqlItems { get { return _sqlItems; } }

        public string Key { get { return _key; } }
        public string Name { get { return _name; } }

        public int Index { get { return _index; } }
        #endregion

        #region Private Fields
        private string _key;
        private string _name;
        private int _index;
        private SqlItemCollection _sqlItems;
        #endregion
    }
}
