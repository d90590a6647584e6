/*
 * One selectable option of a line, holding the raw text columns of its row plus UI state such as
 * bounds, highlight and amount. Money columns are integers in hundredths and are shown divided by
 * 100 in "#,##0.00" format. Coverage gives the margin as a rounded percent. The exclude text
 * becomes an ExcludeCollection, and Excluded, Included, ExcludedIncluded and Conflict consult the
 * owning line and page through Owner.
 */
using System.Drawing;

using Dorvero.Core.Constants;

namespace Dorvero.Core.MivaTra.GreenPage.Library
{
    public class GreenPageOptionItem
    {
        /// <summary>
        /// Copies the row values of another option and attaches this one to a line;
        /// GreenPageOptionItemCollection.Add stores options this way. Mutable state such as Amount,
        /// EnhedValue, Selected, Bounds and the include and exclude flags is not carried over,
        /// while Pris and TextDefault take their current values.
        /// </summary>
        public GreenPageOptionItem(GreenPageItem owner, GreenPageOptionItem item) : this
            (
                item.Index,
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
                item.Exclude,
                item.Note,
                item.Mgd,
                item.NL,
                item.Title
            )
        {
            Owner = owner;
        }
        bool _excluded = false;
        bool _included = false;
        public string Enhed { get; } = string.Empty;
        public string EnhedValue { get; set; } = string.Empty;
        public string TextCode { get; } = string.Empty;
        public Rectangle Bounds { get; private set; } = Rectangle.Empty;
        public bool HighLight { get; set; } = false;
        public bool Selected { get; set; } = false;
        /// <summary>
        /// Options built directly with this constructor have a null Owner until they are copied
        /// into a line. Included, Excluded, ExcludedIncluded and Conflict go through Owner.
        /// </summary>
        public GreenPageOptionItem(int index, string input, string beregn0, string enhed, string pris, string textCode, string text, string textDefault, string prisPerCode, string basisPris, string beregn1, string costPris1, string costPris2, string costPris3, string exclude, string note, string mgd, string nl, string title)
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
            // PrisPerCode is stored as an integer, parsed with 0 as the fallback, which is why the
            // copying constructor turns it back into a string.
            PrisPerCode = Functions.GetIntValue(prisPerCode, 0);
            BasisPris = basisPris;
            Beregn1 = beregn1;
            CostPris1 = costPris1;
            CostPris2 = costPris2;
            CostPris3 = costPris3;
            Exclude = exclude;
            Excludes = new ExcludeCollection(this);
            // The raw exclude text is parsed at once into rules; an empty text leaves Excludes
            // empty, so HasExclude is false.
            Excludes.Add(exclude);
            Note = note;
            Mgd = mgd;
            NL = nl;
            Title = title;
        }
        public int Index { get; }
        public string Amount { get; set; }
        public string Input { get; }
        public string Beregn0 { get; }
        public string Pris { get; set; }
        public string Text { get; }
        public string TextDefault { get; set; }
        public int PrisPerCode { get; }
        public string BasisPris { get; }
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
        public bool IsEnhedUnit => Enhed.Length > 0;
        public bool IsCodeUnit => TextCode.Length > 0;
        /// <summary>
        /// Beregn1 counts as the sales price only when Beregn0 parses above zero; otherwise the
        /// result is 0.
        /// </summary>
        public int SalgsPris => Functions.GetIntValue(Beregn0, 0) > 0 ? Functions.GetIntValue(Beregn1, 0) : 0;
        public bool HasExclude => Excludes.Count > 0;
        /// <summary>
        /// Prints a positive value in hundredths as currency, e.g. "12345" gives 123.45 with the
        /// current culture's separators; zero, negative or empty input gives an empty string.
        /// </summary>
        public string GoundPris => 
            !string.IsNullOrEmpty(BasisPris)
                && Functions.GetIntValue(BasisPris, 0) > 0
                    ? (Functions.GetIntValue(BasisPris, 0) / 100.0).ToString("#,##0.00")
                    : string.Empty;     
        public string HumanPris => 
            !string.IsNullOrEmpty(Pris) 
                && Functions.GetIntValue(Pris, 0) > 0 
                    ? (Functions.GetIntValue(Pris, 0) / 100.0).ToString("#,##0.00") 
                    : string.Empty;
        public GreenPageItem Owner { get; }
        /// <summary>
        /// Combines the sales price with the margin percent from Coverage(Beregn0, Beregn1), giving
        /// text such as "7.50/25".
        /// </summary>
        public string SalgsHumanPris => SalgsPris > 0 ? (SalgsPris / 100.0).ToString("#,##0.00") + "/" + Coverage(Beregn0, Beregn1).ToString() : string.Empty;
        public int CoverageGoundPris => Functions.GetIntValue(CostPris1, 0);
        /// <summary>
        /// The owning line's IncludedChanged event is raised only when the value really changes.
        /// </summary>
        public bool Included
        {
            get => _included;
            set
            {
                if (_included != value)
                {
                    _included = value;
                    Owner.OnIncludedChanged(this, value);
                }
            }
        }
        /// <summary>
        /// Works the same way as Included, but raises ExcludedChanged on the owning line.
        /// </summary>
        public bool Excluded
        {
            get => _excluded;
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
        /// Include is set when any option on the page holds a rule that targets this option,
        /// whether or not it is selected. Exclude is set when this option has rules of its own.
        /// </summary>
        public GreenPageNoteTypes ExcludedIncluded
        {
            get
            {
                GreenPageNoteTypes noteTypes = GreenPageNoteTypes.None;
                if (Owner.Owner.WillExclude(Owner.Index, Index))
                    noteTypes |= GreenPageNoteTypes.Include;
                if (HasExclude)
                    noteTypes |= GreenPageNoteTypes.Exclude;
                return noteTypes;
            }
        }
        public void SetBounds(Rectangle rectangle)
        {
            Bounds = rectangle;
        }
        public override string ToString()
        {
            if (!string.IsNullOrEmpty(Input))
                return "[" + Input + "] " + Title;
            return Title ?? "";
        }

        // Dækningsgrad i %, afrundet
        public int Coverage(string pris0, string pris1) => Coverage(Functions.GetIntValue(pris0, 0), Functions.GetIntValue(pris1, 0));
        /// <summary>
        /// Works in tenths of a percent and rounds half up: 1000 and 750 give a = 250000, 250000 /
        /// 1000 = 250, and (250 + 5) / 10 = 25. With 300 and 200, 100000 / 300 = 333 gives 33. A
        /// base of zero or less returns 0.
        /// </summary>
        public int Coverage(int pris0, int pris1)
        {
            if (pris0 <= 0)
                return 0;
            int a = ((pris0 - pris1) * 1000);
            return (a / pris0 + 5) / 10;
        }
        /// <summary>
        /// Stops at the first rule whose target line currently has a listed option selected and
        /// throws ConflictException with the first unlisted option of that line; without a hit it
        /// returns normally. Every target line is expected to exist and to have a selected option.
        /// </summary>
        public void Conflict()
        {
            foreach (ExcludeItem excludeItem in Excludes)
            {
                GreenPageItem greenPageItem = Owner.Owner.Find(x => x.Index == excludeItem.LineIndex);
                if (!excludeItem.HasIndex(greenPageItem.SelectedOption.Index))
                    continue;
                GreenPageOptionItem option = greenPageItem.Options.GetFirstFree(excludeItem.Options);
                throw new ConflictException("Conflict", new ConflictItem(option));
            }
        }
    }
}
