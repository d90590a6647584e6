/*
 * Models a configurable page as rows (GreenPageItem), each with alternative options
 * (GreenPageOptionItem), built from tab-separated lines passed one at a time to
 * GreenPageCollection.Add. While the header is empty, a line becomes the header; after that, each
 * line adds an option to the row named in its column 3. Each option's exclude string is parsed
 * into an ExcludeCollection of entries, and each entry names another row and the option indices
 * there that clash with it. The collection answers which rows or options exclude a given row and
 * option pair, and GreenPageItem.Check and GreenPageOptionItem.Conflict use those answers to throw
 * with suggested replacement options. Prices are integer strings in hundredths, shown with two
 * decimals.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

using Import = Dorvero.Core.Constants.Functions;

namespace Dorvero.Core.MivaTra.GreenPage.Library
{
    /// <summary>
    /// Wraps the option that Conflict proposes as a replacement; it can be null when the target row
    /// has no free option.
    /// </summary>
    public class ConflictItem
    {
        public ConflictItem(GreenPageOptionItem item) => Item = item;
        public GreenPageOptionItem Item { get; }
    }

    /// <summary>
    /// Holds the exclude entries of one option, filled from a string like "3(1,2)-5(4)" by
    /// Add(string) and written back in the same form by ExcludedCode.
    /// </summary>
    public class ExcludeCollection : List<ExcludeItem>
    {
        public ExcludeCollection(GreenPageOptionItem owner) => Owner = owner ?? throw new ArgumentNullException("GreenPageOptionItem");

        public GreenPageOptionItem Owner { get; }

        /// <summary>
        /// True when an active entry for lineIndex lists optionIndex; inactive entries are ignored,
        /// and several entries for the same line are all checked.
        /// </summary>
        public bool IsExcluded(int lineIndex, int optionIndex)
        {
            foreach (ExcludeItem excludeItem in this)
                if (excludeItem.Aktiv && excludeItem.LineIndex == lineIndex)
                    if (excludeItem.Options.FindAll(x => x == optionIndex).Count > 0)
                        return true;

            return false;
        }

        /// <summary>
        /// Serialises the entries in list order as the line number followed by the option indices
        /// in parentheses, separated by commas, with a leading "-" for an inactive entry; for
        /// example, entries (3, active, [1,2]) and (5, inactive, [4]) give "3(1,2)-5(4)", which
        /// Add(string) parses back.
        /// </summary>
        public string ExcludedCode
        {
            get
            {
                string result = string.Empty;

                foreach (ExcludeItem excludeItem in this)
                {
                    if (!excludeItem.Aktiv)
                        result += "-";

                    result += string.Format("{0}(", excludeItem.LineIndex);

                    int counter = 0;
                    foreach (int item in excludeItem.Options)
                    {
                        if(counter > 0)
                            result += ",";

                        result += string.Format("{0}", item);
                        counter++;
                    }

                    result += ")";
                }

                return result;
            }
        }

        public override string ToString() => base.ToString();

        /// <summary>
        /// Replaces the whole content rather than appending; null or empty input leaves the
        /// collection empty.
        /// </summary>
        public void Add(string exclude)
        {
            Clear();
            if (string.IsNullOrEmpty(exclude))
                return;

            // Splitting "3(1,2)-5(4)" on ')' yields "3(1,2", "-5(4" and a trailing empty piece,
            // which is skipped; a piece without '(' is skipped as well.
            foreach (string line in exclude.Split(')'))
                if (!string.IsNullOrEmpty(line))
                {
                    string[] lines = line.Split('(');
                    if (lines.Length < 2)
                        continue;

                    int lineIndex = Import.GetIntValue(lines[0], 0);
                    bool aktiv = true;
                    // A negative line number is how an inactive entry is written, so it is stored
                    // as its absolute value with Aktiv false.
                    if (lineIndex < 0)
                    {
                        lineIndex *= -1;
                        aktiv = false;
                    }
                    string[] options = lines[1].Split(',');
                    ExcludeItem item = new ExcludeItem(lineIndex, aktiv);
                    // Empty pieces, as in "3(1,,2)", are dropped; any other piece is parsed with 0
                    // as the default.
                    foreach (string optionIndex in options)
                        if (!string.IsNullOrEmpty(optionIndex))
                            item.Options.Add(Import.GetIntValue(optionIndex, 0));

                    base.Add(item);
                }
        }
    }

    /// <summary>
    /// Represents one exclude entry: a target row (LineIndex), whether the entry is active, and the
    /// option indices of that row it rules out.
    /// </summary>
    public class ExcludeItem
    {
        /// <summary>
        /// Parses the same text format as ExcludeCollection.Add, but each segment overwrites the
        /// properties, so with several segments only the last remains; null or empty input returns
        /// before any property is set.
        /// </summary>
        public ExcludeItem(string exclude)
        {
            if (string.IsNullOrEmpty(exclude))
                return;

            foreach (string line in exclude.Split(')'))
                if (!string.IsNullOrEmpty(line))
                {
                    string[] lines = line.Split('(');
                    if (lines.Length < 2)
                        continue;

                    int lineIndex = Import.GetIntValue(lines[0], 0);
                    bool aktiv = true;
                    if (lineIndex < 0)
                    {
                        lineIndex *= -1;
                        aktiv = false;
                    }
                    string[] options = lines[1].Split(',');

                    LineIndex = lineIndex;
                    Aktiv = aktiv;
                    Options = new List<int>();
                    foreach (string optionIndex in options)
                        if (!string.IsNullOrEmpty(optionIndex))
                            Options.Add(Import.GetIntValue(optionIndex, 0));
                }
        }

        public ExcludeItem(int lindIndex, bool aktiv)
        {
            LineIndex = lindIndex;
            Aktiv = aktiv;
            Options = new List<int>();
        }

        public int LineIndex { get; }

        public bool Aktiv { get; }

        public List<int> Options { get; }

        /// <summary>
        /// Does a linear search of Options; duplicate indices do not change the result.
        /// </summary>
        public bool HasIndex(int index)
        {
            foreach (int item in Options)
                if (item == index)
                    return true;

            return false;
        }
    }

    /// <summary>
    /// Carries the option whose Excluded flag changed, together with its new value.
    /// </summary>
    public class ExcludeStateEventArgs : EventArgs
    {
        public ExcludeStateEventArgs(GreenPageOptionItem optionItem, bool state)
        {
            OptionItem = optionItem;
            State = state;
        }

        public bool State { get; }

        public GreenPageOptionItem OptionItem { get; }
    }

    /// <summary>
    /// Holds the rows of the page in the order their first line arrived, together with the
    /// LogicGreenPage whose header and page-level values the rows fill in while being parsed.
    /// </summary>
    public class GreenPageCollection : List<GreenPageItem>
    {
        /// <summary>
        /// Caches the result of GetMaxTitleString; an empty value means it has not been computed
        /// yet.
        /// </summary>
        private string titleMax;

        /// <summary>
        /// Ctor
        /// </summary>
        public GreenPageCollection()
        {
            // The page created here builds its own Items collection in its constructor, and that
            // collection is a different object from this one.
            LogicGreenPage = new LogicGreenPage(new MivaTra.DorveroParameter.LogicDorveroParameter());
            titleMax = string.Empty;
        }

        public GreenPageCollection(LogicGreenPage logicGreenPage)
        {
            LogicGreenPage = logicGreenPage ?? throw new ArgumentNullException("LogicGreenPage");
            titleMax = string.Empty;
        }

        public LogicGreenPage LogicGreenPage { get; }

        public bool SilentUpdate { get; set; }

        /// <summary>
        /// While the page header is empty, the line is stored as the header with newlines turned
        /// into spaces, and nothing else happens. Every later line needs at least 26 tab-separated
        /// columns, because columns up to 25 are read and indexing throws otherwise. Column 3 picks
        /// the row: an existing row with that index receives the new option, and otherwise a new
        /// row built from the same columns is appended. AddOption ignores an option index that the
        /// row already has.
        /// </summary>
        public new void Add(string line)
        {
            if (string.IsNullOrEmpty(LogicGreenPage.Header))
            {
                LogicGreenPage.Header = line.Replace(Environment.NewLine, " ");
                return;
            }

            // Newlines are removed entirely before splitting on tabs, so the last column carries
            // no line ending.
            string[] lines = line.Replace(Environment.NewLine, "").Split('\t');

            // index
            GreenPageItem item = Find(x => x.Index == Import.GetIntValue(lines[3], 0));
            if (item == null)
            {
                item = new GreenPageItem(this, lines);

                base.Add(item);
            }

            item.AddOption(
                new GreenPageOptionItem(Import.GetIntValue(lines[7], 0), // Index
                                        lines[8], // Input
                                        lines[19], // Beregn0
                                        lines[11], // Enhed
                                        lines[12], // Pris
                                        lines[13], // TextCode
                                        lines[14], // Text
                                        lines[15], // TextDefault

                                        lines[18], // prisPerCode
                                        lines[19],
                                        lines[22],
                                        lines[20], // costpris1
                                        lines[21], // costpris2
                                        lines[22], // costpris3

                                        lines[23], // Exclude
                                        lines[24], // Note,
                                        lines[25],  // Mgd
                                        lines[9],  // NL
                                        lines[10])  // Title
            );
        }
        
        /// <summary>
        /// Returns the longest row title, choosing the last one when several tie because of &gt;=.
        /// Rows without a title count as eight spaces through Title's getter. After the first
        /// computation the result is cached and returned without rescanning.
        /// </summary>
        public string GetMaxTitleString()
        {
            if (string.IsNullOrEmpty(titleMax))
                foreach (GreenPageItem item in this)
                    if (item.Title.Length >= titleMax.Length)
                        titleMax = item.Title;

            return titleMax;
        }

        /// <summary>
        /// True when any option in any row, selected or not, has an exclude entry for lineIndex
        /// that lists optionIndex.
        /// </summary>
        public bool WillExclude(int lineIndex, int optionIndex)
        {
            if (WhoWillExclude(lineIndex, optionIndex).Count != 0)
                return true;

            return false;
        }

        /// <summary>
        /// Walks every option of every row, not just the selected ones, and does not consult Aktiv;
        /// a row is added once per matching entry, so it can appear more than once.
        /// </summary>
        public List<GreenPageItem> WhoWillExclude(int lineIndex, int optionIndex)
        {
            List<GreenPageItem> fromItems = new List<GreenPageItem>();
            foreach (GreenPageItem greenPageItem in this)
                foreach (GreenPageOptionItem optionItem in greenPageItem.Options)
                    foreach (ExcludeItem excludeItem in optionItem.Excludes.FindAll(x => x.LineIndex == lineIndex))
                        if (excludeItem.HasIndex(optionIndex))
                            fromItems.Add(greenPageItem);

            return fromItems;
        }

        /// <summary>
        /// Works like WillExclude, except that only the currently selected option of each row
        /// counts.
        /// </summary>
        public bool CanExclude(int lineIndex, int optionIndex) 
        {
            if (WhoCanExclude(lineIndex, optionIndex).Count != 0)
                return true;

            return false;
        }

        /// <summary>
        /// Collects rows whose selected option has an entry for lineIndex listing optionIndex; rows
        /// without a selection are skipped, and Aktiv is not consulted.
        /// </summary>
        public List<GreenPageItem> WhoCanExclude(int lineIndex, int optionIndex)
        {
            List<GreenPageItem> fromItems = new List<GreenPageItem>();
            foreach (GreenPageItem greenPageItem in this)
                if (greenPageItem.SelectedOption != null)
                    foreach (ExcludeItem excludeItem in greenPageItem.SelectedOption.Excludes.FindAll(x => x.LineIndex == lineIndex))
                        if (excludeItem.HasIndex(optionIndex))
                            fromItems.Add(greenPageItem);

            return fromItems;
        }
        
        /// <summary>
        /// Collects, in row order, the options whose exclude entry for lineIndex lists optionIndex,
        /// by calling IsSet on each row.
        /// </summary>
        public List<GreenPageOptionItem> WhatOptionsCanExclude(int lineIndex, int optionIndex)
        {
            List<GreenPageOptionItem> options = new List<GreenPageOptionItem>();
            foreach (GreenPageItem greenPageItem in this)
                foreach (GreenPageOptionItem optionItem in greenPageItem.Options.IsSet(lineIndex, optionIndex))
                    options.Add(optionItem);

            return options;
        }
    }

    /// <summary>
    /// Represents one row of the page: its index from column 3, its title and code, its alternative
    /// options and the current selection; the exclusion and inclusion state changes of its options
    /// are raised as events from here.
    /// </summary>
    public class GreenPageItem
    {
        private GreenPageOptionItem _selectedOption;
        private string title;

        /// <summary>
        /// Stays -1 only if the constructor never reaches column 3.
        /// </summary>
        public int Index { get; } = -1;

        #region -> Ctor

        /// <summary>
        /// Columns 0, 1, 2 and 20 are page-level values written into the shared LogicGreenPage, so
        /// each new row overwrites them and the last row parsed wins. Columns 3 to 6 describe this
        /// row. All other columns belong to the option and are read by GreenPageCollection.Add.
        /// </summary>
        public GreenPageItem(GreenPageCollection owner, string[] lines)
        {
            Owner = owner ?? throw new ArgumentNullException("GreenPageCollection");

            Options = new GreenPageOptionItemCollection(this);
            for (int counter = 0; counter < lines.Length; counter++)
            {
                switch (counter)
                {
                    case 0: //Meradata.Id
                        owner.LogicGreenPage.Id = lines[counter].TrimEnd();
                        break;

                    case 1: //Meradata.Title
                        owner.LogicGreenPage.Title = lines[counter].TrimEnd();
                        break;

                    case 2: //Meradata.BasePris
                        owner.LogicGreenPage.BasePris = Import.GetIntValue(lines[counter], 0);
                        break;

                    case 3:
                        Index = Import.GetIntValue(lines[counter], 0);
                        break;

                    case 4:
                        // Any value not starting with 'N' counts as true; an empty column 4 throws
                        // on the index.
                        Option = lines[counter][0] != 'N';
                        break;

                    case 5:
                        Code = lines[counter].TrimEnd();
                        break;

                    case 6:
                        Title = lines[counter].TrimEnd();
                        break;

                    case 20:
                        owner.LogicGreenPage.CoverageGoundPris = Import.GetIntValue(lines[counter], 0);
                        break;

                    default:
                        break;
                }
            }
        }

        #endregion

        public GreenPageOptionItemCollection Options { get; }

        public GreenPageOptionItem LastSelectedOption { get; set; }
        /// <summary>
        /// Assigning a different value moves the old one into LastSelectedOption, while assigning
        /// the same value changes nothing. The setter raises no event; SetSelectedItem does.
        /// </summary>
        public GreenPageOptionItem SelectedOption
        {
            get
            {
                return _selectedOption;
            }
            set
            {
                if (_selectedOption == value)
                    return;

                LastSelectedOption = _selectedOption;
                _selectedOption = value;
            }
        }

        public event EventHandler<SelectedOptionEventArgs> SelectedOptionUpdated;
        protected virtual void OnSelectedOptionUpdated(GreenPageOptionItem item)
        {
            SelectedOptionUpdated?.Invoke(this, new SelectedOptionEventArgs(item));
        }

        public event EventHandler<ExcludeStateEventArgs> ExcludedChanged;
        /// <summary>
        /// Called by the Excluded setter of an option only when that flag actually changes.
        /// </summary>
        public virtual void OnExcludedChanged(GreenPageOptionItem greenPageOptionItem, bool state)
        {
            ExcludedChanged?.Invoke(this, new ExcludeStateEventArgs(greenPageOptionItem, state));
        }

        public event EventHandler<IncludeStateEventArgs> IncludedChanged;
        /// <summary>
        /// Called by the Included setter of an option only when that flag actually changes.
        /// </summary>
        public virtual void OnIncludedChanged(GreenPageOptionItem greenPageOptionItem, bool state)
        {
            IncludedChanged?.Invoke(this, new IncludeStateEventArgs(greenPageOptionItem, state));
        }

        public GreenPageCollection Owner { get; }

        public bool Option { get; }
        private string Code { get; }
        /// <summary>
        /// Returns eight spaces in place of an empty or null title, so callers always get a
        /// non-empty string; IsEmpty reads the field directly to see the real value.
        /// </summary>
        public string Title
        {
            get
            {
                if (string.IsNullOrEmpty(title))
                    return "        ";

                return title;
            }
            private set { title = value; }
        }

        /// <summary>
        /// A row counts as empty when it has no title, when its selection is not one with both a
        /// unit and a text code, and when none of its options has a title.
        /// </summary>
        public bool IsEmpty
        {
            get
            {
                if (!String.IsNullOrEmpty(title))
                    return false;

                if (SelectedOption != null && SelectedOption.IsEnhedUnit && SelectedOption.IsCodeUnit)
                    return false;

                return Options.IsEmpty;
            }
        }

        /// <summary>
        /// The stored option is a copy that the collection makes with this row as owner, so later
        /// changes to the passed instance are not seen here.
        /// </summary>
        public void AddOption(GreenPageOptionItem item)
        {
            if (Options.Find(x => x.Index == item.Index) != null)
                return;

            Options.Add(item);
        }

        public override string ToString()
        {
            if (!string.IsNullOrEmpty(Title))
                return Title + ": " + (SelectedOption?.ToString());

            return SelectedOption?.ToString() ?? "";
        }

        /// <summary>
        /// Returns the first option of this row, in list order, whose index is not listed in the
        /// entry, or null when every option is listed.
        /// </summary>
        public GreenPageOptionItem ExcludeOn(ExcludeItem excludeItem)
        {
            return Options.GetFirstFree(excludeItem.Options);
        }

        /// <summary>
        /// Throws CheckException, with one suggested replacement per clash, when selecting keyItem
        /// would clash; otherwise it returns normally. It checks two directions: rows whose
        /// selected option excludes keyItem, and rows whose selected option keyItem itself
        /// excludes.
        /// </summary>
        public void Check(GreenPageOptionItem keyItem)
        {
            List<GreenPageOptionItem> optionsCheck = new List<GreenPageOptionItem>();

            if (Owner.CanExclude(keyItem.Owner.Index, keyItem.Index))
            {
                // For example, suppose row 2 has option 1 selected with exclude "5(3)". Checking
                // option 3 of row 5 finds row 2, builds the entry "2(1)" and suggests the first
                // option of row 2 whose index is not 1.
                List<GreenPageItem> from = Owner.WhoCanExclude(keyItem.Owner.Index, keyItem.Index);
                foreach (GreenPageItem greenPageItem in from)
                {
                    ExcludeItem excludeItem = new ExcludeItem(string.Format("{0}({1})", greenPageItem.Index, greenPageItem.SelectedOption.Index));
                    GreenPageOptionItem checkOption = greenPageItem.ExcludeOn(excludeItem);
                    optionsCheck.Add(checkOption);
                }
            }

            // For each of keyItem's own entries, the target row's current selection is checked,
            // and a hit suggests that row's first option not listed in the entry. A suggestion is
            // null when the row has no free option.
            if (keyItem.HasExclude)
            {
                foreach (ExcludeItem excludeItem in keyItem.Excludes)
                {
                    GreenPageItem item = Owner.Find(x => x.Index == excludeItem.LineIndex);
                    if (item.SelectedOption != null && excludeItem.HasIndex(item.SelectedOption.Index))
                    {
                        GreenPageOptionItem checkOption = item.ExcludeOn(excludeItem);
                        optionsCheck.Add(checkOption);
                    }
                }
            }

            if (optionsCheck.Count > 0)
                throw new CheckException(optionsCheck, keyItem);
        }

        /// <summary>
        /// Sets the selection and then raises SelectedOptionUpdated, even when the value was
        /// already selected.
        /// </summary>
        public void SetSelectedItem(GreenPageOptionItem item)
        {
            SelectedOption = item;
            OnSelectedOptionUpdated(item);
        }
    }

    /// <summary>
    /// Represents one option of a row: its raw column strings, its parsed exclude entries, its
    /// price calculations and its UI state such as bounds, highlight and the Included and Excluded
    /// flags.
    /// </summary>
    public class GreenPageOptionItem
    {
        /// <summary>
        /// Copies an option into a row by passing all constructor values again, with PrisPerCode
        /// turned back into text and the exclude string parsed into a fresh ExcludeCollection.
        /// Settable state that the constructor does not take, such as Amount, EnhedValue, Selected
        /// and the flags, is not carried over.
        /// </summary>
        public GreenPageOptionItem(GreenPageItem owner, GreenPageOptionItem item)
        : this(item.Index,
                item.Input,
                item.Beregn0,
                item.Enhed,
                item.Pris,
                item.TextCode,
                item.Text,
                item.TextDefault,

                item.PrisPerCode.ToString(),
                item.BasisPris,
                item.Beregn1,
                item.CostPris1,
                item.CostPris2,
                item.CostPris3,

                item.Exclude, // Exclude
                item.Note,  // Note,
                item.Mgd,  // Mgd
                item.NL,  // NL
                item.Title)  // Title
        {
            Owner = owner;
        }

        public string Enhed { get; } = string.Empty;
        public string EnhedValue { get; set; } = string.Empty;

        public string TextCode { get; } = string.Empty;

        public Rectangle Bounds { get; private set; } = Rectangle.Empty;

        #region Ctor

        /// <summary>
        /// This constructor leaves Owner null, and only the copying constructor sets it. The
        /// Included and Excluded setters use Owner, so they need an option that went through
        /// GreenPageOptionItemCollection.Add.
        /// </summary>
        public GreenPageOptionItem(int index,
                                   string input,
                                   string beregn0,
                                   string enhed,
                                   string pris,
                                   string textCode,
                                   string text,
                                   string textDefault,

                                   string prisPerCode,
                                   string basisPris,
                                   string beregn1,
                                   string costPris1,
                                   string costPris2,
                                   string costPris3,

                                   string exclude,  // Exclude ep
                                   string note,  // Note,
                                   string mgd,  // Mgd
                                   string nl,  // NL
                                   string title)  // Title 
        {
            Index = index;
            Input = input;
            Beregn0 = beregn0;
            Enhed = enhed;
            Pris = pris;
            Title = title;
            TextCode = textCode;

            Text = text;
            TextDefault = textDefault;

            // Parsed with 0 as the default when the column is not a number.
            PrisPerCode = Import.GetIntValue(prisPerCode, 0);
            BasisPris = basisPris;
            Beregn1 = beregn1;
            CostPris1 = costPris1;
            CostPris2 = costPris2;
            CostPris3 = costPris3;

            Exclude = exclude;
            // Excludes is created before parsing because ExcludeCollection needs a non-null owner.
            Excludes = new ExcludeCollection(this);
            Excludes.Add(exclude);

            Note = note;
            Mgd = mgd;
            NL = nl;
        }

        #endregion

        public int Index { get; }
        public string Amount { get; set; }
        public string Input { get; }
        public string Beregn0 { get; }
        public string Pris { get; set; }
        public string Text { get; }
        public string TextDefault { get; set; }

        public int PrisPerCode { get; }
        public string BasisPris { get; } //KostPris
        public string Beregn1 { get; }
        public string CostPris1 { get; }
        public string CostPris2 { get; }
        public string CostPris3 { get; }

        public string Exclude { get; }
        public string Note { get; }
        public string Mgd { get; }
        public string NL { get; }
        public string Title { get; }

        public ExcludeCollection Excludes { get; }

        public bool IsEnhedUnit
        {
            get
            {
                return Enhed.Length > 0;
            }
        }

        public bool IsCodeUnit
        {
            get
            {
                return TextCode.Length > 0;
            }
        }

        /// <summary>
        /// Zero unless Beregn0 parses to a positive value, in which case Beregn1 is the sale price
        /// in hundredths.
        /// </summary>
        public int SalgsPris
        {
            get
            {
                if (Import.GetIntValue(Beregn0, 0) <= 0)
                    return 0;

                return Import.GetIntValue(Beregn1, 0);
            }
        }

        public bool HasExclude
        {
            get { return Excludes.Count > 0; }
        }

        /// <summary>
        /// Adds BasisPris and, for unit-priced options, Pris times the entered EnhedValue, with
        /// non-numeric parts counting as 0. For example, BasisPris "1000", Pris "250" and
        /// EnhedValue "3" give 1000 + 750 = 1750, which GoundPris shows as 17.50.
        /// </summary>
        public int ItemPris
        {
            get
            {
                int result = Import.GetIntValue(BasisPris, 0);

                if (IsEnhedUnit)
                    result += Import.GetIntValue(Pris, 0) * Import.GetIntValue(EnhedValue, 0);

                return result;
            }
        }

        public string GoundPris
        {
            get
            {
                // The format uses the current culture's separators.
                return (ItemPris / 100D).ToString("#,##0.00");
            }
        }

        /// <summary>
        /// Empty for a missing, zero, negative or non-numeric Pris; otherwise Pris divided by 100,
        /// so "1250" shows as 12.50.
        /// </summary>
        public string HumanPris
        {
            get
            {
                if(string.IsNullOrEmpty(Pris))
                    return string.Empty;

                if (Import.GetIntValue(Pris, 0) <= 0)
                    return string.Empty;

                return (Import.GetIntValue(Pris, 0)/100D).ToString("#,##0.00");
            }
        }

        public GreenPageItem Owner { get; }

        /// <summary>
        /// Joins the sale price and the coverage percentage with '/'. For example, Beregn0 "1000"
        /// and Beregn1 "750" give SalgsPris 750 and coverage 25, shown as 7.50/25.
        /// </summary>
        public string SalgsHumanPris
        {
            get
            {
                if (SalgsPris <= 0)
                    return string.Empty;

                return (SalgsPris/100D).ToString("#,##0.00") + "/" + Coverage(Beregn0, Beregn1).ToString();
            }
        }

        public int CoverageGoundPris
        {
            get
            {
                return Import.GetIntValue(CostPris1, 0);
            }
        }

        public bool HighLight { get; set; }

        public bool Selected { get; set; }

        bool _included;
        /// <summary>
        /// Raises IncludedChanged on the owning row only when the value actually changes.
        /// </summary>
        public bool Included
        {
            get { return _included; }
            set
            {
                if (_included != value)
                {
                    _included = value;
                    Owner.OnIncludedChanged(this, value);
                }
            }
        }


        bool _excluded;
        /// <summary>
        /// Raises ExcludedChanged on the owning row only when the value actually changes.
        /// </summary>
        public bool Excluded
        {
            get { return _excluded; }
            set
            {
                if (_excluded != value)
                {
                    _excluded = value;
                    Owner.OnExcludedChanged(this, value);
                }
            }
        }

        /// <summary>
        /// Include is set when some option in the page, selected or not, excludes this one; Exclude
        /// is set when this option has exclude entries of its own; both flags or neither can be
        /// set.
        /// </summary>
        public GreenPageNoteTypes ExcludedIncluded
        {
            get
            {
                GreenPageNoteTypes flag = GreenPageNoteTypes.None;
                if (Owner.Owner.WillExclude(Owner.Index, Index))
                    flag |= GreenPageNoteTypes.Include;

                if (HasExclude)
                    flag |= GreenPageNoteTypes.Exclude;

                return flag;
            }
        }

        /// <summary>
        /// Bruges ved visning i skærmbilletet, med efterfølgende mouse scanning
        /// </summary>
        /// <param name="rectangle"></param>
        public void SetBounds(Rectangle rectangle)
        {
            Bounds = rectangle;
        }

        public override string ToString()
        {
            if (!string.IsNullOrEmpty(Input))
                return "[" + Input + "] " + Title;

            return (Title ?? "");
        }

        /// <summary>
        /// Parses both strings with 0 as the default and delegates to the integer overload.
        /// </summary>
        public int Coverage(string pris0, string pris1)
        {
            return Coverage(Import.GetIntValue(pris0, 0), Import.GetIntValue(pris1, 0));
        }

        /// <summary>
        /// Calculate OutCommit Coverage in procent 
        /// </summary>
        /// <param name="pris0"></param>
        /// <param name="pris1"></param>
        /// <returns></returns>
        public int Coverage(int pris0, int pris1)
        {
            // Computes the margin of pris1 against pris0 in whole percent, rounding non-negative
            // results to the nearest whole by adding 5 to the per-mille value before dividing by
            // 10; a zero or negative pris0 gives 0. For example, 1000 and 750 give 250 per mille
            // and then (250 + 5) / 10 = 25, while 300 and 200 give 333 and then 338 / 10 = 33.
            if (pris0 <= 0)
                return 0;

            // rund procent til nærmeste hele
            return (((pris0 - pris1) * 1000 / pris0) + 5) / 10;
        }

        /// <summary>
        /// Throws ConflictException at the first exclude entry whose target row has one of the
        /// listed options selected, carrying that row's first option not in the entry (or null); it
        /// returns normally when nothing clashes, and Aktiv is not consulted.
        /// </summary>
        public void Conflict()
        {
            foreach (ExcludeItem excludeItem in Excludes)
            {
                GreenPageItem item = Owner.Owner.Find(x => x.Index == excludeItem.LineIndex);

                if (item.SelectedOption != null && excludeItem.HasIndex(item.SelectedOption.Index))
                {
                    GreenPageOptionItem optionItem = item.Options.GetFirstFree(excludeItem.Options);
                    ConflictItem conflictItem = new ConflictItem(optionItem);
                    throw new ConflictException("Conflict", conflictItem);
                }
            }
        }
    }

    /// <summary>
    /// Holds the options of one row; Add stores a copy owned by the row, so options added through
    /// Add have Owner set.
    /// </summary>
    public class GreenPageOptionItemCollection : List<GreenPageOptionItem>
    {
        public GreenPageOptionItemCollection(GreenPageItem owner) => Owner = owner ?? throw new ArgumentNullException("GreenPageItem");

        public GreenPageItem Owner { get; }

        /// <summary>
        /// True when no option has a title.
        /// </summary>
        public bool IsEmpty
        {
            get
            {
                return FindAll(x => !string.IsNullOrEmpty(x.Title)).Count == 0;
            }
        }

        public new void Add(GreenPageOptionItem item)
        {
            base.Add(new GreenPageOptionItem(Owner, item));
        }

        /// <summary>
        /// For example, options with indices 0, 1 and 2 and the list [0, 2] return the option with
        /// index 1; the result is null when every index is listed or the row has no options.
        /// </summary>
        public GreenPageOptionItem GetFirstFree(List<int> options)
        {
            for (int index = 0; index < Count; ++index)
                if (options.FindAll(x => x == this[index].Index).Count <= 0)
                    return this[index];

            return null;
        }

        /// <summary>
        /// Only the first exclude entry per option with the matching LineIndex is checked, because
        /// Find stops at the first match; Aktiv is not consulted.
        /// </summary>
        public List<GreenPageOptionItem> IsSet(int lineIndex, int optionIndex)
        {
            List<GreenPageOptionItem> items = new List<GreenPageOptionItem>();
            foreach (GreenPageOptionItem optionItem in this)
            {
                ExcludeItem excludeItem = optionItem.Excludes.Find(x => x.LineIndex == lineIndex);
                if (excludeItem != null)
                    if (excludeItem.Options.FindAll(x => x == optionIndex).Count != 0)
                        items.Add(optionItem);
            }

            return items;
        }
    }

    /// <summary>
    /// Carries the option whose Included flag changed, together with its new value.
    /// </summary>
    public class IncludeStateEventArgs : EventArgs
    {
        public IncludeStateEventArgs(GreenPageOptionItem optionItem, bool state)
        {
            OptionItem = optionItem;
            State = state;
        }

        public GreenPageOptionItem OptionItem { get; }

        public bool State { get; }
    }

    /// <summary>
    /// Carries the option passed to SetSelectedItem, which can be null.
    /// </summary>
    public class SelectedOptionEventArgs : EventArgs
    {
        public SelectedOptionEventArgs(GreenPageOptionItem item) => Item = item;

        public GreenPageOptionItem Item { get; }
    }
}
