using Dorvero.Core.Constants;
using Dorvero.Core.Debugging;
using Dorvero.Core.MivaTra.Library;
using Dorvero.Core.MivaTra.DorveroParameter.Library;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text.RegularExpressions;
namespace Dorvero.Core.MivaTra.DorveroParameter.Library
{
    public class ParameterField
    {
        /// <summary>
        /// Raw source text, kept so UpdateData can reparse another field from it.
        /// </summary>
        private string loadString = "";
        private string _value;
        private Rectangle _bounds;
        private Point _end;
        private int _externalLength;

        public string LoadValue { get; private set; }

        public ParameterField(string p) : this(p, null)
        {
            
        }

        /// <summary>
        /// Indexes into the owner's field list whose values make up KeyValue, KeyLoadValue and the
        /// collection's PrimaryKey. Filled by M items.
        /// </summary>
        public List<pLink> links = new List<pLink>();
        private bool _sqlSelected = false;
        public object TextBox { get; set; } = null;
        public object Panel { get; set; } = null;
        public object FormOwner { get; set; } = null;

        public ParameterField(string p, ParameterUint owner)
        {
            loadString = p;
            // Owner is assigned only after parsing, so nothing reached from SetupFieldData may use
            // Owner.
            SetupFieldData(p);
            _bounds = Rectangle.Empty;
            Owner = owner;
        }

        public event EventHandler<ValueChangeEventArgs> ValueChange;

        public event EventHandler<CompareAndReplaceFieldEventArgs> DifferentValueFound;

        internal virtual void OnDifferentValueFound(string value)
        {

            OnDifferentValueFound(value, false);
        }
        internal virtual void OnDifferentValueFound(string value, bool replace)
        {
            var handler = DifferentValueFound;
            if (handler != null)
                handler(this, new CompareAndReplaceFieldEventArgs(value, replace));
        }

        protected virtual void OnValueChange(string value)
        {
            var handler = ValueChange;
            if (handler != null)
                handler(this, new ValueChangeEventArgs(value));
        }

        public event EventHandler<SqlSelectedChangeEventArgs> SqlSelectedChange;

        protected virtual void OnSqlSelectedChange(bool state)
        {
            var handler = SqlSelectedChange;
            if (handler != null)
                handler(this, new SqlSelectedChangeEventArgs(state));
        }

        public event EventHandler<EventArgs> Change;

        protected virtual void OnChange()
        {
            var handler = Change;
            if (handler != null)
                handler(this, new EventArgs());
        }

        #region Properties

        public ParameterFieldType Type { get; private set; }
        public int Y { get; set; }
        public int X { get; set; }

        public int ExternalLength {
            get {
                // For G 11 the length is derived from the screen and the stored value is ignored.
                // E.g. Mebi 80 by 10 gives (800 + 2) / 80 = 10 rows. On a 24-row load area a field
                // at Y 20 would overrun, so it is clamped to 24 - 19 = 5 rows, returning 5 * 80 =
                // 400.
                if (G == 11) {
                    int startOverloadY = Owner.DorveroParameter.Mebi.Y * Owner.DorveroParameter.Mebi.X;
                    int startOverloadYHeight = (startOverloadY + 2) / Owner.Form.LoadArea.X;
                    if (Y + startOverloadYHeight > Owner.Form.LoadArea.Y)
                        startOverloadYHeight = Owner.Form.LoadArea.Y - (Y - 1);

                    return startOverloadYHeight * Owner.DorveroParameter.Mebi.X;
                } else
                    return _externalLength;
            }
            set => _externalLength = value;
        }
        public int InternalLength { get; set; }
        public int EditCode { get; set; }
        public string EditType { get; set; }
        public int KeyField { get; set; }
        public int KeyFunction { get; set; }
        public int ErrorCode { get; set; }
        public int Altenative { get; set; }
        public int AltParam { get; set; }
        public string A { get; set; }
        public string D { get; set; }
        public string E { get; set; }
        public int F { get; set; }
        public int G { get; set; }
        public int I { get; set; }

        public string Value
        {
            get
            {
                return _value;
            }
            set
            {
                // Assigning an equal string is a no-op, so ValueChange fires only on an actual
                // change.
                if (_value == value) return;
                _value = value;
                OnValueChange(value);
            }
        }

        public string TextBoxValue
        {
            get
            {
                // Single-line fields first turn each newline sequence into a space, then strip any
                // remaining tab, CR or LF. E.g. "a\r\nb\tc" becomes "a bc".
                if (!MultiLine)
                    return Regex.Replace(Value.Replace(Environment.NewLine, " "), @"\t|\n|\r", "");
                else
                    return Value;
            }
        }

        public string DorveroValue
        {
            get => Functions.ConvertDorveroString(Value);
        }

        public bool MultiLine
        {
            get
            {
                if (Owner == null || Owner.Form == null)
                    return false;
                // Without an owner or form, a field is always single-line.
                return ExternalLength > Owner.Form.MaxX;
            }
        }
        public bool SqlSelected
        {
            get => _sqlSelected;
            set
            {
                if (_sqlSelected == value)
                    return;
                _sqlSelected = value;
                OnSqlSelectedChange(value);
            }
        }
        public int OrderAdresse
        {
            // Column-major address: X times work-area height plus Y. GetItemsInAdresseOrder sorts
            // by this value.
            get { return X * Owner.Form.WorkArea.Y + Y; }
        }
        public ParameterUint Owner { get; }

        public bool GetSwitchValue
        {
            get
            {
                if (string.IsNullOrEmpty(Value))
                    return false;
                if (Value[0].Equals('1'))
                    return true;
                return false;
            }
        }

        public  Rectangle Bounds
        {
            get => _bounds;
        }
        /// <summary>
        /// Position relative to the owner's first field in list order. E.g. first field at (2,1)
        /// and this at (12,3) give (10,2).
        /// </summary>
        public Point Start => new Point(X - Owner.Fields.First().X,
                                                    Y - Owner.Fields.First().Y);

        /// <summary>
        /// Computed once per parse and cached. A field longer than the visible width spans ceil(length / work
        /// width) rows and ends at the last column. E.g. length 200, width 80 gives 3 rows. The
        /// right edge is pulled in one when it hits the width.
        /// </summary>
        public Point End
        {
            get
            {
                // IsEmpty is also true for a computed (0,0), so that result is recomputed on every
                // read.
                if (_end.IsEmpty)
                {
                    int endX = Start.X + ExternalLength;
                    int endY = Start.Y;
                    if (ExternalLength > Owner.Form.ActualSize.X)
                    {
                        endX = Owner.Form.ActualSize.X;
                        endY = Start.Y - 1 + (int)Math.Ceiling((double)ExternalLength / ((double)Owner.Form.WorkArea.X));
                    }
                    if (Owner.Form.ActualSize.X.Equals(endX))
                        endX--;
                    _end = new Point(endX, endY);
                }
                return _end;
            }
        }

        /// <summary>
        /// Both bounds are inclusive. E.g. Start (10,2) and End (29,2) give Width 20 and Height 1.
        /// </summary>
        public int Width { get => End.X - Start.X + 1; }
        public int Height { get => End.Y - Start.Y + 1; }

        public string Note
        {
            get
            {
                // Builds Value, then " (D)" when D has text, then E on a new line when E has text.
                string retval = Value ?? "";
                if (!string.IsNullOrWhiteSpace(D))
                    retval += " (" + D + ")";
                if (!string.IsNullOrWhiteSpace(E))
                    retval += Environment.NewLine + E;
                return retval;
            }
        }

        public pCtrl Ctrl
        {
            get
            {
                // KeyFunction is 1-based here, so it must be at least 1 and within Owner.ctrl.
                return Owner.ctrl[KeyFunction - 1];
            }
        }

        public string KeyValue
        {
            get
            {
                // KeyField is a list index into the owner's fields. If it points at another field,
                // that field's value and the separator come first. E.g. "10", '-' and Value "A"
                // give "10-A".
                if (KeyField > 0 && links.Count.Equals(0) && !Owner.Fields[KeyField].Equals(this))
                {
                    return Owner.Fields[KeyField].Value + StringBreaker + Value;
                }
                else if (links.Count.Equals(0))
                    return Value;
                string retval = string.Empty;
                if (KeyField > 0 && !Owner.Fields[KeyField].Equals(this))
                    retval = Owner.Fields[KeyField].Value + StringBreaker;
                foreach (pLink link in links)
                {
                    // An empty last link is dropped together with its separator. E.g. links
                    // holding "A" and "" give "A", or "10-A" with the key-field prefix.
                    if (string.IsNullOrEmpty(Owner.Fields[link.Index].Value) && links.Last().Equals(link))
                    {
                        //do nothing
                        break;
                    }
                    if (!links.First().Equals(link))
                        retval += StringBreaker;
                    retval += Owner.Fields[link.Index].Value;
                }
                return retval;
            }
        }

        public string KeyLoadValue
        {
            get
            {
                // Same join as KeyValue over the loaded values, but without the KeyField prefix.
                if (links.Count.Equals(0))
                    return LoadValue;
                string retval = string.Empty;
                foreach (pLink link in links)
                {
                    if (string.IsNullOrEmpty(Owner.Fields[link.Index].LoadValue) && links.Last().Equals(link))
                    {
                        //do nothing
                        break;
                    }
                    if (!links.First().Equals(link))
                        retval += StringBreaker;
                    retval += Owner.Fields[link.Index].LoadValue;
                }
                return retval;
            }
        }

        public char StringBreaker
        {
            get
            {
                // Any non-zero EditCode picks the owner's Line character; otherwise the Split
                // character is used.
                if (EditCode != 0)
                    return Owner.DorveroParameter.Char.Line;
                else
                    return Owner.DorveroParameter.Char.Split;
            }
        }

        public bool IsEndLineField
        {
            get
            {
                // Counts fields of every type on this row, in list order.
                List<ParameterField> list = Owner.Fields.FindAll(x => x.Y.Equals(Y));
                if (list.Count.Equals(0) || list.Last().Equals(this))
                    return true;
                else
                    return false;
            }
        }

        public bool Dirty
        {
            get
            {
                // Unlike FieldCollection.Dirty, this ignores field type and text box binding.
                return LoadValue != Value;
            }
        }

        public string PasswordText
        {
            get
            {
                string retval = string.Empty;
                for (int i = 0; i < Value.Length; i++)
                    retval += "*";
                return retval;
            }
        }

        public bool HighLight { get; set; }

        #endregion Properties

        private void SetupFieldData(string p)
        {
            SetupFieldData(p, false);
        }

        private void SetupFieldData(string p, bool update)
        {
            // Only links, _end, A, D and E are reset. On a reparse, F, G, I, EditType and
            // KeyFunction keep their previous values when the new text omits them or leaves them
            // empty.
            if (links.Count > 0)
                links.Clear();
            _end = Point.Empty;
            A = string.Empty;
            D = string.Empty;
            E = string.Empty;
            List<string> splited = SplitRow(p);
            // Positions 0 to 10 are type, Y, X, external length, internal length, edit code, key
            // field, key function, error code, alternative and alt param. Later items are
            // lettered.
            string[] split = splited[1].Split(',');
            int j = 0;
            foreach (string item in split)
            {
                string[] data;
                switch (j)
                {
                    case 0: SetType(Functions.GetIntValue(item, 0)); break;
                    case 1: Y = Functions.GetIntValue(item, 0); break;
                    case 2: X = Functions.GetIntValue(item, 0); break;
                    case 3: ExternalLength = Functions.GetIntValue(item, 0); break;
                    case 4: InternalLength = Functions.GetIntValue(item, 0); break;
                    case 5:
                        if (item.Length.Equals(0))
                        {
                            EditCode = 0;
                            break;
                        }
                        // Expected form is code[type], e.g. "2[XYZ]" sets EditCode 2 and EditType
                        // "XYZ".
                        data = item.Split('[');
                        EditCode = Functions.GetIntValue(data[0], 0);
                        EditType = data[1].Substring(0, data[1].Length - 1);
                        break;
                    case 6: KeyField = Functions.GetIntValue(item, 0); break;
                    case 7:
                        if (item.Length.Equals(0))
                        {
                            break;
                        }
                        // Accepts a bracketed number such as "[3]" or a bare number, which falls
                        // back to -1 when unreadable.
                        data = item.Split('[');
                        if (data.Count() > 1)
                        {
                            data = data[1].Split(']');
                            KeyFunction = Functions.GetIntValue(data[0], 0);
                        }
                        else
                        {
                            KeyFunction = Functions.GetIntValue(item, -1);
                        }
                        break;
                    case 8: ErrorCode = Functions.GetIntValue(item, 0); break;
                    case 9: Altenative = Functions.GetIntValue(item, 0); break;
                    case 10: AltParam = Functions.GetIntValue(item, 0); break;
                    default:
                        {
                            if (item.Length.Equals(0))
                            {
                                break;
                            }
                            // Strips the letter and brackets, e.g. "A[abc]" gives "abc". Commas
                            // that SplitRow hid inside the brackets are restored for A, D and E.
                            string val = item.Substring(2, item.Length - 3).ToString();
                            switch (item[0])
                            {
                                case 'A': A = val.Replace(Values.SystemSplitCharCode, ','); break;
                                case 'D': D = Functions.ConvertDorveroString(val.Replace(Values.SystemSplitCharCode, ',')); break;
                                case 'E': E = Functions.ConvertDorveroString(val.Replace(Values.SystemSplitCharCode, ',')); break;
                                case 'F': F = Functions.GetIntValue(val, 0); break;
                                case 'G': G = Functions.GetIntValue(val, 0); break;
                                case 'I': I = Functions.GetIntValue(val, 0); break;
                                case 'M':
                                    // M lists link indexes, e.g. M[3,4] adds links to fields 3 and
                                    // 4. Empty entries are skipped.
                                    string[] list = val.Split(Values.SystemSplitCharCode);
                                    foreach (string k in list)
                                    {
                                        if (k.Length.Equals(0))
                                        {
                                            continue;
                                        }
                                        links.Add(new pLink(Functions.GetIntValue(k, 0)));
                                    }
                                    break;

                            }
                            break;
                        }
                }
                j++;
            }

            // Value is set before LoadValue, so on a reparse ValueChange fires while LoadValue
            // still holds the previous load. Change follows only for updates.
            Value = Functions.ConvertDorveroString(splited[0]);
            LoadValue = Value;

            HighLight = false;
            if (update)
                OnChange();
        }

        public void ResetValue()
        {
            Value = LoadValue;
        }

        private void SetType(int typeId)
        {
            // The cast does not check the number, so unknown ids become unnamed enum values.
            Type =  (ParameterFieldType) typeId;
        }

        private List<string> SplitRow(string p)
        {
            int check = 0;
            bool checkString = false;
            int index = 0;
            string tString = string.Empty;
            for (; index < p.Length; index++)
            {
                // Tracks parenthesis depth outside bracketed text. Inside brackets, commas are
                // swapped for SystemSplitCharCode so the later Split(',') keeps each bracketed
                // value whole.
                if (p[index].Equals('(') && !checkString)
                    check++;
                if (p[index].Equals(')') && !checkString)
                    check--;
                if (p[index].Equals('['))
                    checkString = true;
                // A ']' ends bracket mode only when followed by ',' or ')'.
                if (p[index].Equals(']') && (p[index + 1].Equals(',') || p[index + 1].Equals(')')))
                    checkString = false;
                if (p[index].Equals(',') && checkString)
                    tString += Values.SystemSplitCharCode;
                else
                    tString += p[index];
                // Stops where the depth returns to zero. E.g. "(1,2)Hi" stops at the ')' at index
                // 4, giving text "Hi" and attributes "1,2,".
                if (check == 0)
                {
                    break;
                }
            }
            List<string> retval = new List<string>
            {
                p.Substring(index + 1).ToString(),
                tString.Substring(1, index-1) + ","
            };
            return retval;
        }

        public override string ToString()
        {
            // Column comes first, e.g. "12,3: abc".
            return string.Format("{0},{1}: {2}", X, Y, Value);
        }

        public void UpdateData(ParameterField iField)
        {
            // Owner, bounds, event subscribers and SqlSelected are kept. HighLight is reset.
            SetupFieldData(iField.loadString, true);    
        }

        /// <summary>
        /// IsTabStop and IsReadOnly are exact opposites, both decided by the unprotected type.
        /// </summary>
        public bool IsTabStop()
        {
            if (Type.Equals(ParameterFieldType.Unprotected))
                return true;
            else
                return false;
        }
        public bool IsReadOnly()
        {
            if (!Type.Equals(ParameterFieldType.Unprotected))
                return true;
            else
                return false;
        }

        public void SetBounds(Rectangle bounds) => _bounds = bounds;
    }
}
