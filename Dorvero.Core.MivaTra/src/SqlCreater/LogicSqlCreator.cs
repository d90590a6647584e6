/*
 * Loads field definitions for a set of tabs from a fixed-width data file, parses a condition
 * string into ConditionFilters and FilterLines, and writes those filters back out as a condition
 * string. Loading runs GetHeader, which creates one table per tab, then GetItems, which splits
 * file rows into FunctionItems and SqlItems, then BreakDownSql. Only after those three steps does
 * it set DataDone and raise DataLoaded. With waitOnLoad the steps run inside the constructor;
 * otherwise GetData runs them on worker threads, and callers must wait for DataLoaded or DataDone.
 * Operator and connector words come from FunctionCollection, and doubleRun links two consecutive
 * range conditions while parsing.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;


using Dorvero.Core.MivaTra.DorveroParameter;
using Dorvero.Core.MivaTra.SqlCreater.Library;
using Dorvero.Core.Config;
using Dorvero.Core.Constants;
using System.IO.Compression;

namespace Dorvero.Core.MivaTra.SqlCreater
{
    /// <summary>
    /// Thrown while parsing when a comparison token has no entry in FunctionCollection.
    /// </summary>
    [Serializable]
    public class BreakDownSqlException : Exception
    {
        public BreakDownSqlException()
        { }

        public BreakDownSqlException(string message)
            : base(message)
        { }

        public BreakDownSqlException(string message, Exception innerException)
            : base(message, innerException)
        { }

        protected BreakDownSqlException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) :
            base(info, context)
        { }
    }

    public class LogicSqlCreater
    {
        private SqlTableCollection _sqlTables;
        private FunctionItemCollection _functionCollection;
        private FileInfo _dataFile;
        private LogicMivaTra _mivaTra;
        private DorveroParameter.LogicDorveroParameter _dorveroParameter;
        private ConditionFilterCollection _conditionFilters;
        private CharIndexTableCollection _charIndexTable;
        /// <summary>
        /// doubleRun is 1 while the last line added to a range filter still waits for its upper
        /// bound from the next range condition, otherwise 0. BreakDownSql resets it.
        /// </summary>
        private int doubleRun;

        /// <summary>
        /// Every shorter constructor passes on to the full one. The defaults are an empty condition
        /// string, asynchronous loading and the tabs taken from the parameters.
        /// </summary>
        public LogicSqlCreater(LogicMivaTra mivaTra, string fileName)
            : this(mivaTra, fileName, String.Empty, false)
        { }

        public LogicSqlCreater(LogicMivaTra mivaTra, string fileName, bool waitOnLoad)
            : this(mivaTra, fileName, String.Empty, waitOnLoad)
        { }

        public LogicSqlCreater(LogicMivaTra mivaTra, List<DorveroParameter.Library.ParameterTab> tabs, string fileName, bool waitOnLoad)
            : this(mivaTra, tabs, fileName, String.Empty, waitOnLoad)
        { }

        public LogicSqlCreater(LogicMivaTra mivaTra, string fileName, string sqlString)
            : this(mivaTra, fileName, sqlString, false)
        { }

        public LogicSqlCreater(LogicMivaTra mivaTra, string fileName, string sqlString, bool waitOnLoad)
            : this(mivaTra, null, fileName, sqlString, waitOnLoad)
        { }

        public bool DataDone { get; private set; } = false;

        /// <summary>
        /// When tabs is null, the active unit's tabs are used. The data file path is resolved
        /// before any collection is built, so a missing file throws FileNotFoundException here,
        /// even in asynchronous mode.
        /// </summary>
        public LogicSqlCreater(LogicMivaTra mivaTra, List<DorveroParameter.Library.ParameterTab> tabs, string fileName, string sqlString, bool waitOnLoad)
        {
            // ==> LogicMivaTra
            this._mivaTra = mivaTra ?? throw new ArgumentNullException("LogicMivaTra");

            // ==> LogicDorveroParameter
            this._dorveroParameter = mivaTra.Parameter;

            // ==> ParameterTab
            this.Tabs = tabs ?? this.DorveroParameter.AktivUnit.tab;

            // ==> FileInfo
            this._dataFile = new FileInfo(this.GetFileName(fileName));

            // ==> SqlTableCollection
            this._sqlTables = new SqlTableCollection(this, mivaTra);

            // ==> FunctionItemCollection
            this._functionCollection = new FunctionItemCollection();

            // ==> ConditionFilterCollection
            this._conditionFilters = new ConditionFilterCollection(this);

            // ==> CharIndexTable
            this._charIndexTable = new CharIndexTableCollection();

            // ==> Start Run
            if (waitOnLoad)
            {
                // Order matters: GetItems adds SqlItems to the tables GetHeader created, and
                // BreakDownSql looks up fields and comparisons in both collections.
                this.GetHeader();
                this.GetItems();
                this.BreakDownSql(sqlString);
                this.DataDone = true;

                // ==> Events DataLoaded
                this.OnDataLoaded();
            }
            else this.GetData(sqlString);
        }

        // ------------
        // -- Events --
        // ------------

        #region Events Code

        public event EventHandler<EventArgs> DataLoaded;

        protected virtual void OnDataLoaded()
        {
            // Handlers run on the thread that finished loading. In the asynchronous path this may
            // be a thread-pool thread rather than the one that constructed the object.
            this.DataLoaded?.Invoke(this, new EventArgs());
        }

        #endregion

        // ---------------------------
        // -- Public Properites Get --
        // ---------------------------

        #region Public Properites Get

        public CharIndexTableCollection CharIndexTables
        {
            get { return this._charIndexTable; }
        }

        public ConditionFilterCollection ConditionFilters
        {
            get { return this._conditionFilters; }
        }

        /// <summary>
        /// Функции вычеления и конвертации
        /// </summary>
        public FunctionItemCollection FunctionCollection
        {
            get { return this._functionCollection; }
        }

        /// <summary>
        /// Основная коллекция таблиц
        /// </summary>
        public SqlTableCollection SqlTables
        {
            get { return this._sqlTables; }
        }

        /// <summary>
        /// Основной файлик
        /// </summary>
        public FileInfo DataFile
        {
            get { return this._dataFile; }
        }

        /// <summary>
        /// Класс основного модуля
        /// </summary>
        public LogicMivaTra MivaTra
        {
            get { return this._mivaTra; }
        }

        /// <summary>
        /// Класс основных флагов
        /// </summary>
        public LogicDorveroParameter DorveroParameter
        {
            get { return this._dorveroParameter; }
        }

        /// <summary>
        /// Основные вкладки
        /// </summary>
        public List<DorveroParameter.Library.ParameterTab> Tabs { get; }

        #endregion

        // ------------------------
        // -- Private Methodes --
        // ------------------------

        #region Private Methodes Code

        /// <summary>
        /// Получить имя файла
        /// </summary>
        /// <param name="baseFileName">Основное имя</param>
        /// <returns>Возращает имя конкретного файла</returns>
        private String GetFileName(String baseFileName)
        {
            // Candidates are tried in this order. First comes the base name plus "l", the language
            // code plus one and the user id; for example, "orders" with code 0 and user 7 gives
            // "ordersl17". Next is the base name itself, then the suffixed name under the default
            // folder's sql directory. Last is a company and priority file there; for example,
            // company 5 and priority 12 give "c005p012".
            String fileName = String.Format("{0}l{1}{2}", baseFileName, this.DorveroParameter.Char.LanguageCode + 1, this.MivaTra.KeyAccount.UserId);

            // Relative names are checked against the current working directory.
            if (!File.Exists(fileName))
                fileName = baseFileName;

            if(!File.Exists(fileName))
            {
                fileName = Path.Combine(Folder.DefaultPath.FullName, "sql", String.Format("{0}l{1}{2}", baseFileName, this.DorveroParameter.Char.LanguageCode + 1, this.MivaTra.KeyAccount.UserId));

                if (!File.Exists(fileName))
                    fileName = Path.Combine(Folder.DefaultPath.FullName, "sql", String.Format("c{0:D3}p{1:D3}", this.DorveroParameter.Company.Number, this.DorveroParameter.Priority.Number));

                // When no candidate exists, the exception names only the last path tried.
                if (!File.Exists(fileName))
                    throw new FileNotFoundException(fileName);
            }

            return fileName;
        }

        /// <summary>
        /// The constructor does not wait for the returned task: a step that throws ends it, so
        /// DataLoaded is not raised and DataDone stays false.
        /// </summary>
        private async Task GetData(string sqlString)
        {
            // Each step runs on the thread pool, but the awaits keep them strictly in order.
            await Task.Run(() => this.GetHeader());
            await Task.Run(() => this.GetItems());
            await Task.Run(() => this.BreakDownSql(sqlString));

            this.DataDone = true;

            // ==> Events DataLoaded
            this.OnDataLoaded();
        }

        private void GetHeader()
        {
            // Each tab's position i is passed along with its key and title, so the table order
            // follows the Tabs list.
            for(int i=0; i < this.Tabs.Count; i++)
            {
                DorveroParameter.Library.ParameterTab tab = this.Tabs[i];
                this.SqlTables.Add(tab.Key, tab.Title, i);
            }
        }

        /// <summary>
        /// Получить поля
        /// </summary>
        private void GetItems()
        {
            // The whole file is read at once. Every line must be at least 25 characters long,
            // because column 24 is read with Substring and a shorter line throws.
            String[] lines = File.ReadAllLines(this.DataFile.FullName);

            foreach(String line in lines)
            {
                // Rows marked S, C or B in column 24 are function rows; every other row is a field
                // definition for SqlTables.
                if (line.Substring(24, 1) == "S" || line.Substring(24, 1) == "C" || line.Substring(24, 1) == "B")
                {
                    this.FunctionCollection.Add(new FunctionItem(line));
                    continue;
                }

                this.SqlTables.AddSubItem(new SqlItem(line));
            }
        }

        /// <summary>
        /// Tells whether filter A repeats the TabelId.Word key of any filter from index ex up to A
        /// minus one. For filters 0.NAME, 0.CITY, 0.NAME with ex 0, A = 2 gives true; A = 0 never
        /// enters the loop and gives false.
        /// </summary>
        private Boolean DoubleKey(int A,int ex)
        {
            String[] keys = new String[2];

            for(int i=A-1;i >= ex; i--)
            {
                keys[0] = String.Format("{0}.{1}", this.ConditionFilters[i].TabelId, this.ConditionFilters[i].Word);
                keys[1] = String.Format("{0}.{1}", this.ConditionFilters[A].TabelId, this.ConditionFilters[A].Word);

                if (keys[0] == keys[1])
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Things in a string
        /// </summary>
        /// <param name="buffer"></param>
        /// <param name="search"></param>
        /// <returns></returns>
        private Int32 CountCharsInAString(String buffer, Int32 search)
        {
            // The code point is turned into a char, so 32 counts spaces: "a b c" gives 2.
            return this.CountCharsInAString(buffer, Convert.ToChar(search));
        }

        /// <summary>
        /// Things in a string
        /// </summary>
        /// <param name="buffer"></param>
        /// <param name="search"></param>
        /// <returns></returns>
        private Int32 CountCharsInAString(String buffer, Char search)
        {
            // Counts every occurrence; an empty buffer gives 0.
            Int32 charPos = 0;

            for (int i = 0; i < buffer.Length; i++)
            {
                if (buffer[i] == search) charPos++;
            }

            return charPos;
        }

        /// <summary>
        /// Sets the values in listview
        /// </summary>
        /// <param name="key">key</param>
        /// <param name="compare">compare value</param>
        /// <param name="value">extra value</param>
        /// <param name="inStat"></param>
        private void SetValuesInList(String key, String compare, String value, Boolean inStat)
        {
            String keyBuffer;
            // Keys without a letter prefix stay on table 0, and a key only one character long
            // makes the key[1] check below throw.
            Int32 tabelId = 0;

            // Look if there are any any foreign keys
            if (key[1].Equals('.'))
            {
                // A letter prefix selects the table: "B.NAME" becomes key NAME on table 1, and an
                // unknown letter gives -1.
                keyBuffer = key.Substring(2);
                tabelId = this.CharIndexTables.GetItem(key[0].ToString());

                key = keyBuffer;
            }

            // GetValues
            ConditionFilter filter = null;
            // The first condition always creates a filter. Later ones reuse the last filter when
            // its Word equals the key, so only consecutive conditions on one word share a filter.
            // The check ignores the table letter, so "A.NAME" followed by "B.NAME" share one
            // filter.
            if (this.ConditionFilters.Count.Equals(0))
            {
                filter = this.ConditionFilters.Add(key);
            }
            else
            {
                filter = this.ConditionFilters.CompareKeyToLastKey(key);
            }
            Boolean isDouble = false;

            // These are overwritten on every condition, so for a shared filter the last
            // condition's table and node win.
            filter.InStat = inStat;
            filter.TabelId = tabelId;
            filter.Node = new TagList(tabelId, this.SqlTables.GetIndexByWord(tabelId, filter.Word));

            // The comparison token is looked up in FunctionCollection, and the returned item's
            // Key1 is matched below against fixed operator texts.
            FunctionItem functionItem = this.FunctionCollection.GetRealValueKey(compare);

            // ==> Error
            if (functionItem == null) throw new BreakDownSqlException("Compare: '" + compare + "' Not Found");

            // es marks a match comparison, whose value gets a "?" prefix below.
            bool es = false;
            // Check if open type
            if (functionItem.Key1 == "\"" || functionItem.Key1 == "!\"") es = true;

            // Set the proper Key
            if (functionItem.Key1 == "!=") filter.ConditionMode = ConditionMode.Exclude;
            // Range operators switch the filter to Type 1, which pairs this condition with the
            // next one; filters start as Type 2 when ConditionFilterCollection.Add creates them.
            // "!=" has already set Exclude, "!<", "!>" and "=" set Include, and "<" and ">" keep
            // the current mode.
            if (functionItem.Key1 == "!<" || functionItem.Key1 == "!>" || functionItem.Key1 == "<" || functionItem.Key1 == ">")
            {
                filter.Type = 1;
                isDouble = true;
            }
            if (functionItem.Key1 == "!<" || functionItem.Key1 == "!>" || functionItem.Key1 == "=") filter.ConditionMode = ConditionMode.Include;

            if (value.Length > 0)
            {
                // A leading single or double quote is dropped, and a trailing one of either kind
                // as well, so 'abc" also becomes abc.
                if (value[0].Equals('"') || value[0].Equals('\''))
                {
                    // Remove quotes
                    value = value.Substring(1);
                    // Drops the closing quote, so "abc" becomes abc.
                    if (value[value.Length - 1] == '"' || value[value.Length - 1] == '\'') value = value.Substring(0, value.Length - 1);
                }

                // Example: for a match comparison, Smith is stored as ?Smith, while ?x becomes
                // ??x, which BuildSql writes back as the literal ?x.
                if (es || value[0] == '?') 
                {
                    // Set Query
                    value = "?" + value;
                }

            }

            // Second half of a range: fills ToValue of the line opened by the previous condition
            // on the same word instead of adding a new line.
            if(filter.Type == 1 && this.doubleRun == 1 && filter.FilterLines.Count > 0)
            {
                // Example: two conditions on PRICE whose comparisons map to "!<" and "!>", with
                // values 10 and 20, yield one line with FromValue 10 and ToValue 20.
                filter.FilterLines.Last().ToValue = value;
                this.doubleRun = 0;
            }
            else
            {
                FilterLine filterLine = new FilterLine(filter, value);

                // ">=" and "<=" also mark the line as an interval, but they do not set Type 1 or
                // doubleRun themselves.
                if (functionItem.Key1 == ">=" || functionItem.Key1 == "<=" || functionItem.Key1 == "!<" || functionItem.Key1 == "!>" || functionItem.Key1 == "<" || functionItem.Key1 == ">")
                {
                    filterLine.Interval = true;
                }

                filter.FilterLines.Add(filterLine);

                // doubleRun stays set so the statement's next matching condition completes this
                // range; a new statement starts without it.
                if (isDouble && filter.Type == 1)
                    this.doubleRun = 1;
            }
        }

        #endregion

        // ------------------------------
        // -- Public Methodes Run Code --
        // ------------------------------

        #region Public Methodes Run Code

        /// <summary>
        /// Breakdown string
        /// </summary>
        public void BreakDownSql()
        {
            // With no string, this only clears the filters and the range state.
            this.BreakDownSql(String.Empty);
        }

        /// <summary>
        /// Breakdown string
        /// </summary>
        public void BreakDownSql(String sqlString)
        {
            // sqlString must not be null, because TrimEnd runs before the empty check.
            sqlString = sqlString.TrimEnd();
            // List.Clear is used here, so ItemRemoved is not raised for the cleared filters.
            this.ConditionFilters.Clear();
            this.doubleRun = 0;

            if(String.IsNullOrEmpty(sqlString))
                return;

            // split node string in order: key,compare, value, (open/extra)

            Int32 splitPos = 0;
            // The slots hold the key, the comparison, the value and the connector after them. Each
            // unquoted space advances splitPos and the slot is splitPos modulo 4, so two spaces in
            // a row skip a slot.
            String[] splitNodes = new String[4];

            Boolean betweenSting = false;
            Boolean inStat = false;

            // The loop runs one step past the end, so the last pending condition is flushed before
            // the method returns.
            for (int i = 0; i <= sqlString.Length; i++)
            {
                // Example: NAME = "a b" AND CITY = X. The quoted space stays in the value, the
                // space after AND ends the first condition, and the end of the string ends the
                // second. The connector word itself is never passed on.
                if ((splitPos % 4 == 3 && sqlString[i] == ' ' && !betweenSting) || sqlString.Length == i)
                {
                    // A condition missing its key, comparison or value is dropped without error.
                    if (!String.IsNullOrEmpty(splitNodes[0]) && !String.IsNullOrEmpty(splitNodes[1]) && !String.IsNullOrEmpty(splitNodes[2])) this.SetValuesInList(splitNodes[0], splitNodes[1], splitNodes[2], inStat);
                    splitNodes = new String[4];
                    inStat = false;
                }
                if (sqlString.Length == i) return;

                // Quotes toggle string mode except in the comparison slot, so a comparison written
                // as a quote does not start a string.
                if (sqlString[i] == '"' && splitPos % 4 != 1)
                {
                    betweenSting = !betweenSting;
                }

                // Outside quotes, an opening parenthesis before a key marks the condition as
                // inside parentheses and is not kept. A closing one is dropped in every slot
                // except the key slot.
                if (sqlString[i] == '(' && String.IsNullOrEmpty(splitNodes[splitPos % 4]) && splitPos % 4 == 0 && !betweenSting)
                {
                    inStat = true;
                    continue;
                }
                if (sqlString[i] == ')' && !betweenSting && splitPos % 4 != 0) continue;
                if (sqlString[i] == ' ' && !betweenSting)
                {
                    splitPos++;
                    continue;
                }

                splitNodes[splitPos % 4] += sqlString[i].ToString();
            }
        }

        /// <summary>
        /// Build a string from data
        /// </summary>
        /// <returns></returns>
        public String BuildSql()
        {
            // Filters are grouped, and each group's filters are joined with AND. Groups are joined
            // with OR and wrapped in parentheses when there is more than one. A filter's own lines
            // are joined with OR for Include and AND for Exclude.
            String sqlSub = String.Empty;
            String sqlString = String.Empty;
            String Q = String.Empty;
            String C = String.Empty;

            // shared, pos, Q and C are declared outside the loops, so a filter with a negative
            // node keeps the field data of the filter before it.
            int shared = -1;
            int pos = -1;

            List<SqlListGroup> listGroup = new List<SqlListGroup>();

            int timeMem = 0;
            SqlListGroup group = new SqlListGroup();

            // Run trought the list
            for (int i = 0; i < this.ConditionFilters.Count; i++)
            {
                // A filter whose TabelId.Word already appears in the current group starts a new
                // group. Example: NAME, CITY, NAME give groups [0, 1] and [2], and the result
                // (NAME … AND CITY …) OR (NAME …).
                if (this.DoubleKey(i, timeMem))
                {
                    listGroup.Add(group);
                    group = new SqlListGroup();

                    timeMem = i;
                }

                group.ListItemA.Add(new SqlListItem(i));
            }
            listGroup.Add(group);

            for (int a = 0; a < listGroup.Count; a++)
            {
                // The previous group's text moves into sqlString here; the last group is added
                // after the loop.
                if (sqlSub.Length > 0)
                {
                    if (sqlString.Length > 0) sqlString += " " + this.FunctionCollection.GetConForDefaultValue("OR") + " ";
                    sqlString += "(" + sqlSub + ")";
                    sqlSub = "";
                }

                for (int b = 0; b < listGroup[a].ListItemA.Count; b++)
                {
                    int id = listGroup[a].ListItemA[b].listIndex;

                    bool allNull = true;
                    // Interval bounds starting with a space are cleared in the stored filter lines
                    // themselves, so BuildSql changes the filters it reads.
                    for (int c = 0; c < this.ConditionFilters[id].FilterLines.Count; c++)
                    {
                        if (this.ConditionFilters[id].FilterLines[c].Interval)
                        {
                            if (this.ConditionFilters[id].FilterLines[c].FromValue.Length > 0 && this.ConditionFilters[id].FilterLines[c].FromValue[0] == ' ') this.ConditionFilters[id].FilterLines[c].FromValue = String.Empty;
                            if (this.ConditionFilters[id].FilterLines[c].ToValue.Length > 0 && this.ConditionFilters[id].FilterLines[c].ToValue[0] == ' ') this.ConditionFilters[id].FilterLines[c].ToValue = String.Empty;
                        }

                        if (this.ConditionFilters[id].FilterLines[c].FromValue.Length > 0) allNull = false;
                        if (this.ConditionFilters[id].FilterLines[c].ToValue.Length > 0) allNull = false;
                    }
                    // ==> All Value Is Empty for Sql Three
                    if (allNull) continue;

                    // Q, C, shared and pos come from the field the node points at and decide the
                    // operator and quoting below.
                    if (this.ConditionFilters[id].Node.A >= 0 && this.ConditionFilters[id].Node.B >= 0)
                    {
                        Q = this.SqlTables[this.ConditionFilters[id].Node.A].SqlItems[this.ConditionFilters[id].Node.B].FeltTypeA;
                        C = this.SqlTables[this.ConditionFilters[id].Node.A].SqlItems[this.ConditionFilters[id].Node.B].EditCodeA;

                        shared = this.SqlTables[this.ConditionFilters[id].Node.A].SqlItems[this.ConditionFilters[id].Node.B].EditCode;
                        pos = this.SqlTables[this.ConditionFilters[id].Node.A].SqlItems[this.ConditionFilters[id].Node.B].MaxSize;
                    }
                    String tempSqlString = String.Empty;

                    // ==> Ignore SqlString
                    if (this.ConditionFilters[id].Word.Length == 0) continue;

                    String conSubItem = " " + this.FunctionCollection.GetConForDefaultValue("AND") + " ";
                    // The AND between filters of a group is added before this filter's lines are
                    // written.
                    if (sqlSub.Length > 0)
                    {
                        sqlSub += " " + this.FunctionCollection.GetConForDefaultValue("AND") + " ";
                    }

                    String KeyA = String.Empty;
                    String KeyB = String.Empty;

                    // C2 and C3 live for the whole filter, so once a line needs quotes, every
                    // later line of that filter is quoted too.
                    String C2 = String.Empty;
                    String C3 = String.Empty;

                    for (int c = 0; c < this.ConditionFilters[id].FilterLines.Count; c++)
                    {
                        if (this.ConditionFilters[id].FilterLines[c].FromValue.Length <= 0 && this.ConditionFilters[id].FilterLines[c].ToValue.Length <= 0)
                            continue;

                        bool query = false;
                        int chopPos = 0;

                        // This is for selecting query in string A
                        if (this.ConditionFilters[id].FilterLines[c].FromValue.Length > 1)
                        {
                            if (this.ConditionFilters[id].FilterLines[c].FromValue[0] == '?' && this.ConditionFilters[id].FilterLines[c].FromValue[1] != '?')
                            {
                                query = true;
                                chopPos = 1;
                            }
                            if (this.ConditionFilters[id].FilterLines[c].FromValue[0] == '?' && this.ConditionFilters[id].FilterLines[c].FromValue[1] == '?')
                            {
                                query = false;
                                chopPos = 1;
                            }
                        }

                        // Example: a range of 10 to 20 on PRICE gives (PRICE !< 10 AND PRICE !>
                        // 20) for Include and (PRICE < 10 OR PRICE > 20) for Exclude. The actual
                        // operator and connector words are taken from FunctionCollection.
                        if (this.ConditionFilters[id].FilterLines[c].Interval)
                        {
                            switch (this.ConditionFilters[id].ConditionMode)
                            {
                                case ConditionMode.Include:
                                    KeyA = " " + this.FunctionCollection.GetConForDefaultValue("!<") + " ";
                                    KeyB = " " + this.FunctionCollection.GetConForDefaultValue("!>") + " ";
                                    break;
                                case ConditionMode.Exclude:
                                    KeyA = " " + this.FunctionCollection.GetConForDefaultValue("<") + " ";
                                    KeyB = " " + this.FunctionCollection.GetConForDefaultValue(">") + " ";
                                    break;
                            }
                        }
                        else
                        {
                            KeyA = " " + this.FunctionCollection.GetConForDefaultValue("=") + " ";
                            // A match operator replaces "=" when the field has blank Q and C and a
                            // maximum size above 32, or when the value was marked with "?".
                            if (((Q.Length == 0 || Q[0] == ' ') && (C.Length == 0 || C[0] == ' ') && (pos > 32)) || query)
                            {
                                if (this.ConditionFilters[id].ConditionMode == ConditionMode.Include) KeyA = " " + this.FunctionCollection.GetConForDefaultValue("\"") + " ";
                                else KeyA = " " + this.FunctionCollection.GetConForDefaultValue("!\"") + " ";
                            }

                            // With shared at 0 and a non-blank Q, values are written in quotes
                            // with a trailing space, as "abc ".
                            if (shared == 0 && Q.Length > 0 && Q[0] != ' ')
                            {
                                C3 = " ";
                                C2 = "\"";
                            }
                        }

                        if (this.ConditionFilters[id].ConditionMode == ConditionMode.Exclude) conSubItem = " " + this.FunctionCollection.GetConForDefaultValue("AND") + " ";
                        else conSubItem = " " + this.FunctionCollection.GetConForDefaultValue("OR") + " ";

                        if (c > 0) tempSqlString += conSubItem;

                        bool interVal = true;
                        // Equal bounds collapse to a single "=" comparison and suppress the upper
                        // bound.
                        if (this.ConditionFilters[id].FilterLines[c].FromValue == this.ConditionFilters[id].FilterLines[c].ToValue)
                        {
                            KeyA = " " + this.FunctionCollection.GetConForDefaultValue("=") + " ";
                            interVal = false;
                        }

                        // For an Exclude filter on a typed field, single values use "!=" even
                        // where a match operator was chosen.
                        if (this.ConditionFilters[id].ConditionMode == ConditionMode.Exclude && !this.ConditionFilters[id].FilterLines[c].Interval && Q.Length > 0)
                            KeyA = " " + this.FunctionCollection.GetConForDefaultValue("!=") + " ";

                        if (this.ConditionFilters[id].FilterLines[c].ToValue.Length > 0 && this.ConditionFilters[id].FilterLines[c].FromValue.Length > 0 && this.ConditionFilters[id].FilterLines[c].Interval)
                        {
                            // tempE below closes this parenthesis; it is set whenever the lower
                            // bound is written.
                            if (this.ConditionFilters[id].FilterLines[c].ToValue != this.ConditionFilters[id].FilterLines[c].FromValue) tempSqlString += "(";
                        }

                        if (this.ConditionFilters[id].FilterLines[c].FromValue.Length == 0 && this.ConditionFilters[id].FilterLines[c].ToValue.Length > 0 && this.ConditionFilters[id].FilterLines[c].Interval)
                        {
                            KeyA = KeyB;
                        }

                        // A space in the value turns quoting on, so New York is written as "New
                        // York".
                        Int32 wieder = this.CountCharsInAString(this.ConditionFilters[id].FilterLines[c].FromValue, 32);
                        if (wieder > 0) C2 = "\"";

                        bool fs = false;
                        String tempTableIndex = String.Empty;

                        if (this.ConditionFilters[id].TabelId >= 0 && this.ConditionFilters[id].Node.A >= 0)
                        {
                            // The table letter is written only when the word occurs in more than
                            // one table; for example, table 1 gives B.NAME.
                            int gf = this.SqlTables.GetWordCount(this.ConditionFilters[id].Word);

                            if (gf > 1) tempTableIndex = this.CharIndexTables.GetItem(this.ConditionFilters[id].TabelId) + ".";
                        }


                        if (this.ConditionFilters[id].FilterLines[c].FromValue.Length > 0)
                        {
                            // Example: word NAME, operator "=", no quoting and value Smith give
                            // NAME = Smith, with chopPos dropping a leading "?".
                            tempSqlString += tempTableIndex + this.ConditionFilters[id].Word + KeyA + C2 + this.ConditionFilters[id].FilterLines[c].FromValue.Substring(chopPos) + C3 + C2;
                            fs = true;
                        }

                        if (this.ConditionFilters[id].FilterLines[c].Interval && this.ConditionFilters[id].FilterLines[c].ToValue.Length > 0 && interVal)
                        {
                            wieder = this.CountCharsInAString(this.ConditionFilters[id].FilterLines[c].ToValue, 32);
                            if (wieder > 0) C2 = "\"";

                            String tempE = String.Empty;
                            if (fs)
                            {
                                // Exclude joins the two bounds with OR and Include with AND, and
                                // tempE closes the parenthesis opened above.
                                if (this.ConditionFilters[id].ConditionMode == ConditionMode.Exclude) tempSqlString += " " + this.FunctionCollection.GetConForDefaultValue("OR") + " ";
                                else tempSqlString += " " + this.FunctionCollection.GetConForDefaultValue("AND") + " ";
                                tempE = ")";
                            }

                            tempSqlString += tempTableIndex + this.ConditionFilters[id].Word + KeyB + C2 + this.ConditionFilters[id].FilterLines[c].ToValue + C3 + C2 + tempE;
                        }
                    }

                    sqlSub += tempSqlString;
                }
            }

            // ==> Blank 
            if (sqlString.Length > 0 && sqlSub.Length > 0) sqlString += " " + this.FunctionCollection.GetConForDefaultValue("OR") + " ";
            // With only one group, sqlString is still empty here, so its text is returned without
            // outer parentheses.
            if (sqlString.Length > 0 && sqlSub.Length > 0) sqlString += "(" + sqlSub + ")"; else sqlString += sqlSub;
            if (sqlString.Length > 0) return sqlString;

            // When no filter holds any value, the result is an empty string.
            return "";
        }
        #endregion
    }
}
