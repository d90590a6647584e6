/*
 * Turns tab- and comma-separated text records into small model objects for a parameter library.
 * ParameterListItemCollection takes raw lines through Add. A line with no tab after its first
 * character becomes the collection's Description, and any other line becomes a ParameterListItem
 * whose fields are split and converted once. ParameterMessage, ParameterPriority, pChar and pCtrl
 * map positional string arrays onto properties, while pCalendar and pEmployee keep the raw line
 * and split it again on every property read. ParameterUint groups a form with its fields and
 * buttons and joins linked field values with separator characters taken from
 * DorveroParameter.Char.
 */
using System ;
using System . Linq ;
using Dorvero . Core . Constants ;
using System.Collections.Generic;

namespace Dorvero . Core . MivaTra . DorveroParameter . Library
{
    /// <summary>
    /// One tab-separated row; every accessor trims trailing whitespace from the stored field but
    /// leaves leading whitespace intact.
    /// </summary>
    public class ParameterListItem
    {
        private ParameterListItemCollection _owner;
        private string[] _felts;

        /// <summary>
        /// A null owner throws ArgumentNullException, and a null line throws NullReferenceException
        /// at Split.
        /// </summary>
        public ParameterListItem(ParameterListItemCollection owner, string p)
        {
            _owner = owner ?? throw new ArgumentNullException("ParameterListItemCollection");
            _felts = p.Split('\t');

            for (int i = 0; i < _felts.Length; i++)
            {
                // Fields are converted in place, so Key, Value, Felts and every other accessor
                // already see converted text.
                _felts [i] = Functions.ConvertDorveroString(_felts [i]);
            }
        }

        public ParameterListItemCollection Owner
        {
            get { return _owner; }
        }

        public string[] Felts
        {
            get { return _felts; }
        }

        /// <summary>
        /// Rows built through the collection's Add always contain a tab after position 0, so they
        /// have at least two fields and Key and Value cannot go out of range.
        /// </summary>
        public string Key { get { return _felts [0].TrimEnd(); } }
        public string Value { get { return _felts [1].TrimEnd(); } }
        public string InfoValue { get { if (_felts.Length <= 2) return string.Empty; return _felts [2].TrimEnd(); } }
        /// <summary>
        /// Returns the second-to-last field; for "a\tb\tc" that is "b", and for a two-field row it
        /// is the same as Key.
        /// </summary>
        public string Last { get { return _felts [_felts.Count() - 2].TrimEnd(); } }
        public string Ex { get { if (_felts.Length <= 3) return string.Empty; return _felts [3].TrimEnd(); } }

        /// <summary>
        /// The bound is the collection's FieldCount, which is the shortest row's length, not this
        /// row's length. With rows of 3 and 5 fields, id 3 returns empty even on the 5-field row. A
        /// negative id is not caught and throws.
        /// </summary>
        public string GetFieldValue(int id)
        {
            if (Owner.FieldCount <= id) return string.Empty;

            return _felts [id].TrimEnd();
        }

        /// <summary>
        /// Matches when any field contains the search text, ignoring case through current-culture
        /// ToLower. A null or empty search matches every row.
        /// </summary>
        public bool IsValid(string seatch)
        {
            if (string.IsNullOrEmpty(seatch)) return true;
            for (int x = 0; x < Felts.Length; x++)
            {
                if (Felts [x].ToLower().IndexOf(seatch.ToLower()) > -1) return true;
            }
            return false;
        }
    }

    public class ParameterListItemCollection : List<ParameterListItem>
    {
        private LogicDorveroParameter _owner;

        public ParameterListItemCollection(LogicDorveroParameter owner)
        {
            _owner = owner ?? throw new ArgumentNullException("LogicDorveroParameter");
            Description = string.Empty;
        }

        public LogicDorveroParameter Owner
        {
            get { return _owner; }
        }

        public string Description
        {
            get;
            private set;
        }

        /// <summary>
        /// Sorts rows by field count in ascending order and takes the first, which gives the
        /// smallest count; for rows with 4, 3 and 5 fields the result is 3. An empty collection
        /// makes First throw InvalidOperationException.
        /// </summary>
        public int FieldCount
        {
            get
            {
                return
                    this.OrderBy(x => x.Felts.Length)
                              .Distinct()
                              .ToList()
                              .First().Felts.Length;
            }
        }

        /// <summary>
        /// True as soon as any row has a non-blank third field after trimming.
        /// </summary>
        public bool IsInfoValue
        {
            get
            {
                var query =
                    this.FindAll(delegate(ParameterListItem x) { return !string.IsNullOrEmpty(x.InfoValue); });
                return query.Count > 0;
            }
        }

        /// <summary>
        /// Same test as IsInfoValue, applied to the fourth field.
        /// </summary>
        public bool IsExValue
        {
            get
            {
                var query =
                    this.FindAll(delegate(ParameterListItem x) { return !string.IsNullOrEmpty(x.Ex); });
                return query.Count > 0;
            }
        }

        /// <summary>
        /// A line with no tab, or whose only tabs come after a tab at index 0 (such as "\tx"),
        /// replaces Description instead of adding a row, so only the last such line is kept. A null
        /// line throws NullReferenceException.
        /// </summary>
        public void Add(string line)
        {
            if (line.IndexOf('\t') <= 0)
            {
                Description = Functions.ConvertDorveroString(line);
                return;
            }

            base.Add(new ParameterListItem(this, line));
        }
    }

    public class ParameterMessage
    {
        private string _message;

        /// <summary>
        /// Positions 0 to 2 are parsed as integers and position 3 starts Message. Every later
        /// element is appended after a comma, which rejoins text that held commas. For example,
        /// ["1","0","2","Disk","full"] gives Message "Disk,full". With fewer than four values
        /// Message stays null.
        /// </summary>
        public ParameterMessage(string[] values)
        {
            for (int i = 0; i < values.Count(); i++)
            {
                switch (i)
                {
                    case 0:
                        ShortMessage = Functions.GetIntValue(values [i], 0);
                        continue;
                    case 1:
                        Coms = Functions.GetIntValue(values [i], 0);
                        continue;
                    case 2:
                        Rollback = Functions.GetIntValue(values [i], 0);
                        continue;
                    case 3:
                        Message = Functions.ConvertDorveroString(values [i]);
                        continue;
                }
                Message += string.Format(",{0}", Functions.ConvertDorveroString(values [i]));
            }
        }

        public int ShortMessage { get; set; }

        public int Coms { get; set; }

        public int Rollback { get; set; }

        public string Message
        {
            get { return _message; }
            set { _message = value; }
        }

        /// <summary>
        /// Any non-zero Rollback, positive or negative, counts as a stopping error.
        /// </summary>
        public bool StopError
        {
            get { if (Rollback != 0) return true; return false; }
        }
    }

    public class ParameterPriority
    {
        public int Number
        {
            get;
            private set;
        }
        public string Description
        {
            get;
            private set;
        }

        /// <summary>
        /// Needs at least two values; a shorter array throws IndexOutOfRangeException.
        /// </summary>
        public ParameterPriority(string[] values)
        {
            Number = Functions.GetIntValue(values [0], 0);
            Description = Functions.ConvertDorveroString(values [1]);
        }
    }

    public class ParameterUint
    {
        public pForm Form { get; set; }

        public pWeb Web { get; set; }

        public ParameterMessage Message { get; set; }

        public pPage Page { get; set; }

        public List<qReply> Replys { get; set; } = new List<qReply>();

        public List<ParameterTab> tab = new List<ParameterTab>();

        public List<pCtrl> ctrl = new List<pCtrl>();

        /// <summary>
        /// Fields and Buttons receive this instance as their owner, and both are read-only after
        /// construction.
        /// </summary>
        public ParameterUint(pForm form, LogicDorveroParameter dorveroParameter)
        {
            Form = form;
            Fields = new FieldCollection(this);
            Buttons = new ButtonCollection(this);
            DorveroParameter = dorveroParameter;
        }

        /// <summary>
        /// Form must be non-null here, or Form.Number throws.
        /// </summary>
        public override string ToString()
        {
            return string.Format("{0} {1}", Form.Number, Fields.Count);
        }

        public ButtonCollection Buttons { get; }

        public FieldCollection Fields { get; }

        public LogicDorveroParameter DorveroParameter { get; }

        /// <summary>
        /// The non-short-circuit &amp; evaluates both Fields.Dirty and Buttons.Updateable on every
        /// read.
        /// </summary>
        public bool Dirty { get { return Fields.Dirty & Buttons.Updateable; } }

        /// <summary>
        /// A field without links returns its own Value. Otherwise the linked fields' values are
        /// joined in link order, with StringBreaker(EditCode) before every value except the first.
        /// The loop stops early only when the last link's value is empty, so no trailing separator
        /// is written. Empty values in the middle still get separators. Example: links holding "A",
        /// "B" and "" with EditCode 0 give "A", then Split, then "B". Links are compared with
        /// Equals to find the first and last.
        /// </summary>
        public string LinkValueById(int fieldId)
        {
            string result = string.Empty;
            ParameterField parameterField = Fields.GetField(fieldId);
            if (parameterField.links.Count == 0)
            {
                return parameterField.Value;
            }

            foreach (pLink field in parameterField.links)
            {
                if (string.IsNullOrEmpty(Fields[field.Index].Value) && (parameterField.links.Last().Equals(field)))
                    break;

                if (!parameterField.links.First().Equals(field))
                {
                    result += StringBreaker(parameterField.EditCode).ToString();
                }

                result += Fields[field.Index].Value;
            }

            return result;
        }

        /// <summary>
        /// EditCode 0 selects the Split character; every other code, including negative ones,
        /// selects the Line character.
        /// </summary>
        public char StringBreaker(int editCode)
        {
            if (editCode == 0) return DorveroParameter.Char.Split;
            return DorveroParameter.Char.Line;
        }

        /// <summary>
        /// Both indexes fall back to 0 when no page is set; otherwise they are one page past or
        /// before Page.Page, with no range check.
        /// </summary>
        public int NextPageIndex { get { if (Page == null) return 0; return Page.Page + 1; } }
        public int PreviousPageIndex { get { if (Page == null) return 0; return Page.Page - 1; } }
    }

    public class pAutoLog
    {
        public string Value { get; set; }
        public pAutoLog(string value)
        {
            Value = value;
        }
    }

    /// <summary>
    /// Holds one raw tab-separated calendar line, split again on each property read.
    /// </summary>
    public class pCalendar
    {
        private string _item;

        public pCalendar(string item)
        {
            _item = item;
        }

        public string[] Items { get { return _item.Split('\t'); } }
        public string BaseLine { get { return _item; } }

        /// <summary>
        /// Needs at least 12 fields, because End reads index 11; check Valid before reading any
        /// other property.
        /// </summary>
        public bool Valid
        {
            get
            {
                if (string.IsNullOrEmpty(_item)) return false;
                if (Items.Count() < 12)
                {
                    return false;
                }

                return true;
            }
        }

        public string DocumentId { get { return Items [0].ToString(); } }

        /// <summary>
        /// Combines fields 1 and 2 through ConvertDorveroDateTime, and End does the same with
        /// fields 10 and 11.
        /// </summary>
        public DateTime Start
        {
            get { return Functions.ConvertDorveroDateTime(Items [1], Items [2]); }
        }

        public DateTime End
        {
            get { return Functions.ConvertDorveroDateTime(Items [10], Items [11]); }
        }

        public string ImportantsCode
        {
            get { return Items [3].ToString(); }
        }

        public string CategorieCode
        {
            get { return Items [4].ToString(); }
        }

        public string CategorieName
        {
            get { return Items [5].ToString(); }
        }

        public string Subject
        {
            get { return Items [6].ToString(); }
        }
    }

    public class pChar
    {
        public char Page
        {
            get;
            private set;
        }

        public char Split
        {
            get;
            private set;
        }

        public char Line
        {
            get;
            private set;
        }

        public char WildCard
        {
            get;
            private set;
        }

        public char CharX
        {
            get;
            private set;
        }

        public int LanguageCode
        {
            get;
            private set;
        }

        /// <summary>
        /// Maps positions 0 to 3 to characters through GetCharSet and position 4 to LanguageCode;
        /// later elements are ignored. Positions that are missing keep their default values.
        /// </summary>
        public pChar(string[] values)
        {
            for (int i = 0; i < values.Count(); i++)
            {
                switch (i)
                {
                    case 0:
                        Page = Functions.GetCharSet(values [i]);
                        continue;
                    case 1:
                        Split = Functions.GetCharSet(values [i]);
                        continue;
                    case 2:
                        Line = Functions.GetCharSet(values [i]);
                        continue;
                    case 3:
                        WildCard = Functions.GetCharSet(values [i]);
                        continue;
                    case 4:
                        // The stored code is one less than the parsed value, so "1" becomes 0.
                        LanguageCode = Functions.GetIntValue(values [i].ToString(), 0) - 1;
                        continue;
                }
            }
        }
    }

    public class pCond
    {
        public int Condition;

        /// <summary>
        /// The whole text is parsed as one integer through GetIntValue.
        /// </summary>
        public pCond(string p)
        {
            Condition = Functions.GetIntValue(p, 0);
        }
    }

    public class pCtrl
    {
        public string Table { get; private set; }
        public string Group { get; private set; }
        public string Class { get; private set; }
        public string Sec { get; private set; }

        /// <summary>
        /// Rebuilds the K(...) form from the four parts, so parts "00","02","01","05" give
        /// "K(00,02,01,05)".
        /// </summary>
        public string Value { get { return string.Format("K({0},{1},{2},{3})", Table, Group, Class, Sec); } }

        /// <summary>
        /// The text is split on commas and each part is kept as it stands, without trimming.
        /// </summary>
        public pCtrl(string line)
        {
            // #Ctrl: K(00,02,01,05),

            var lines = line.Split(',');
            AddItems(lines);
        }
        /// <summary>
        /// Returns empty only when all four parts are null or empty; otherwise the parts are joined
        /// with commas and no K( ) wrapper.
        /// </summary>
        public string ToString()
{
            if (string.IsNullOrEmpty(Table)
                && string.IsNullOrEmpty(Group)
                && string.IsNullOrEmpty(Class)
                && string.IsNullOrEmpty(Sec))
                return string.Empty;

            return string.Format("{0},{1},{2},{3}", Table, Group, Class, Sec);
        }

        public pCtrl(string[] values)
        {
            AddItems(values);
        }

        /// <summary>
        /// Elements past the fourth are ignored, and parts with no element stay null.
        /// </summary>
        private void AddItems(string[] values)
        {
            for (int i = 0; i < values.Count(); i++)
            {
                switch (i)
                {
                    case 0:
                        Table = values [i];
                        continue;
                        case 1:
                        Group = values [i];
                        continue;
                        case 2:
                        Class = values [i];
                        continue;
                        case 3:
                        Sec = values [i];
                        continue;
                }
            }
        }
    }

    public class pDocument
    {
        public string Path { get; set; }

        public pDocument(string value)
        {
            Path = value;
        }
    }

    /// <summary>
    /// Keeps the raw tab-separated line; Initials is its first field and Name its second, and a
    /// line without a tab makes Name throw.
    /// </summary>
    public class pEmployee
    {
        private string Item { get; set; }

        public pEmployee(string item)
        {
            Item = item;
        }

        private string[] Items { get { return Item.Split(new char [] { '\t' }); } }

        public string Initials { get { return Items.First(); } }
        public string Name { get { return Items [1]; } }
    }
}
