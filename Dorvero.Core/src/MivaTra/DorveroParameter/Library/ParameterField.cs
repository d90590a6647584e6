/*
 * Parses one field definition string, "(type,Y,X,lengths,...,tagged entries)" followed by the
 * field's text, into layout, edit, key and link settings plus a loaded value. The constructor and
 * UpdateData both go through SetupFieldData, which uses SplitRow to separate the definition from
 * the trailing value and then assigns words 0 to 10 by position and later words by their letter
 * tag. Value is kept apart from LoadValue, so Dirty, KeyLoadValue and ResetValue can compare with
 * or restore the loaded text. Layout, key and link properties read the owning ParameterUint's
 * field list, form areas and separator characters, so they need Owner to be set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Drawing;

using Dorvero.Core.Constants;
using Dorvero.Core.MivaTra.Library;

namespace Dorvero.Core.MivaTra.DorveroParameter.Library
{
    public class ParameterField
    {
        /// <summary>
        /// Set only by SetupFieldData, to the same normalized text as Value; it is what Dirty
        /// compares against and what ResetValue restores.
        /// </summary>
        public string LoadValue { get; private set; }

        public ParameterFieldType Type { get; private set; }

        /// <summary>
        /// Raw definition string, kept so UpdateData can re-parse another field's definition into
        /// this one.
        /// </summary>
        private string loadString;
        private string _value;
        private Rectangle _bounds;
        /// <summary>
        /// Cache for End; Point.Empty means not yet computed.
        /// </summary>
        private Point _end;
        private bool _sqlSelected;
        private int _externalLength;



        public ParameterField(string p)
            : this(p, null)
        {
        }

        public ParameterField(string p, ParameterUint owner)
        {
            // SetupFieldData runs before Owner is assigned, so parsing must not read Owner; no
            // handler can be attached yet, so the initial Value assignment raises no ValueChange.
            loadString = p;
            SetupFieldData(p);
            _bounds = Rectangle.Empty;
            Owner = owner;
        }

        public event EventHandler<ValueChangeEventArgs> ValueChange;
        public event EventHandler<CompareAndReplaceFieldEventArgs> DifferentValueFound;
        public event EventHandler<EventArgs> Change;

        internal virtual void OnDifferentValueFound(string value)
        {
            // The single-argument form reports a differing value with replace set to false.
            OnDifferentValueFound(value, false);
        }
        internal virtual void OnDifferentValueFound(string value, bool replace)
        {
            if (DifferentValueFound != null) DifferentValueFound(this, new CompareAndReplaceFieldEventArgs(value,replace) );
        }
        protected virtual void OnValueChange(string value)
        {
            if (ValueChange != null) ValueChange(this, new ValueChangeEventArgs(value));
        }

        public event EventHandler<SqlSelectedChangeEventArgs> SqlSelectedChange;
        protected virtual void OnSqlSelectedChange(bool state)
        {
            if (SqlSelectedChange != null) SqlSelectedChange(this, new SqlSelectedChangeEventArgs(state));
        }

        protected virtual void OnChange()
        {
            if (Change != null) Change(this, new EventArgs());
        }

        public List<pLink> links = new List<pLink>();

        public int Y
        {
            get;
            set;
        }

        public int X
        {
            get;
            set;
        }

        public int ExternalLength
        {
            get
            {
                // For G equal to 11 the length is derived from the owner instead of the stored
                // value, e.g. Mebi 10 by 80 with LoadArea.X 80 gives (800+2)/80 = 10 rows; at Y 20
                // with LoadArea.Y 24 that exceeds the area, so it is cut to 24-19 = 5 rows,
                // returning 5*80 = 400.
                if (G == 11)
                {
                    int length = (Owner.DorveroParameter.Mebi.Y * Owner.DorveroParameter.Mebi.X + 2) / Owner.Form.LoadArea.X;
                    if (Y + length > Owner.Form.LoadArea.Y) length = Owner.Form.LoadArea.Y - (Y-1);
                    return length * Owner.DorveroParameter.Mebi.X;
                }
                return _externalLength;
            }
            set
            {
                _externalLength = value;
            }
        }

        public int InternalLength
        {
            get;
            set;
        }

        public int EditCode
        {
            get;
            set;
        }

        public String EditType
        {
            get;
            set;
        }

        public int KeyField
        {
            get;
            set;
        }

        public int KeyFunction
        {
            get;
            set;
        }

        public int ErrorCode
        {
            get;
            set;
        }

        public int Altenative
        {
            get;
            set;
        }

        public int AltParam
        {
            get;
            set;
        }

        public string A
        {
            get;
            set;
        }

        public string D
        {
            get;
            set;
        }

        public string E
        {
            get;
            set;
        }

        public int F
        {
            get;
            set;
        }

        public int G
        {
            get;
            set;
        }

        public int I
        {
            get;
            set;
        }

        public object TextBox
        {
            get;
            set;
        }

        public object Panel
        {
            get;
            set;
        }

        public object FormOwner
        {
            get;
            set;
        }

        public string Hint
        {
            get;
            set;
        }

        public string Value
        {
            get { return _value; }
            set {
                // Assigning an equal string returns early, so Hint is left as it is and no
                // ValueChange is raised.
                if (_value == value) return;
                Hint = value;
                _value = value;

                OnValueChange(value);
            }
        }

        public string TextBoxValue
        {
            get
            {
                if (MultiLine) return Value;
                // Single-line text turns Environment.NewLine into a space and then strips any
                // remaining tab, LF or CR; because loaded values have CRLF turned into LF, a lone
                // LF is removed rather than spaced.
                return Regex.Replace(Value.Replace(Environment.NewLine, " "), @"\t|\n|\r", "");
            }
        }

        public string DorveroValue
        {
            get
            {
                return Functions.ConvertDorveroString(Value);
            }
        }

        public bool MultiLine
        {
            get
            {
                // Without an owner or form the field is always treated as single-line.
                if (Owner == null || Owner?.Form == null) return false;
                return (ExternalLength > Owner?.Form.MaxX);
            }
        }

        public bool SqlSelected
        {
            get
            {
                return _sqlSelected;
            }
            set
            {
                // SqlSelectedChange is raised only when the flag actually flips.
                if (_sqlSelected == value) return;
                _sqlSelected = value;
                OnSqlSelectedChange(value);
            }
        }

        public int OrderAdresse
        {
            // Sort key that orders fields by X first and Y second, e.g. X 2, Y 3 with WorkArea.Y
            // 24 gives 2*24+3 = 51.
            get { return X * Owner.Form.WorkArea.Y + Y; }
        }

        public ParameterUint Owner { get; }

        public bool GetSwitchValue
        {
            get
            {
                if (String.IsNullOrEmpty(Value))
                    return false;

                if (Value[0].Equals('1'))
                    return true;

                return false;
            }
        }

        public Rectangle Bounds
        {
            get { return _bounds; }
        }

        public Point Start
        {
            get
            {
                // Position relative to the first field in Owner.Fields, so that field is at (0,0).
                return new Point(X - Owner.Fields.First().X, Y - Owner.Fields.First().Y);
            }
        }

        public Point End
        {
            get
            {
                // Computed on first read and cached; later changes to X, Y or ExternalLength
                // do not reach it except through UpdateData, which clears it, and a result of
                // (0,0) is recomputed on every read.
                if (_end.IsEmpty)
                {
                    int X_End = Start.X + ExternalLength;
                    int Y_End = Start.Y;
                    // A field longer than the form's actual width wraps: it ends at the right edge
                    // and spans ceil(length / WorkArea.X) rows, e.g. length 200 with width 80 from
                    // Start (5,2) gives End (79,4) after the edge step, so Height is 3.
                    if (ExternalLength > Owner.Form.ActualSize.X)
                    {
                        X_End = Owner.Form.ActualSize.X;
                        Y_End = Start.Y - 1 + (int)Math.Ceiling((Double)ExternalLength / (Double)Owner.Form.WorkArea.X);
                    }

                    // An end on the edge column is pulled back one, e.g. Start.X 70 with length 10
                    // and width 80 ends at 79.
                    if (Owner.Form.ActualSize.X.Equals(X_End)) X_End--;

                    _end = new Point(X_End, Y_End);
                }
                return _end;
            }
        }

        public int Width
        {
            get
            {
                // Inclusive span, e.g. Start.X 5 and End.X 15 give 11.
                return End.X - Start.X + 1;
            }
        }

        public int Height
        {
            get
            {
                return End.Y - Start.Y + 1;
            }
        }

        public string Note
        {
            get
            {
                string s = Value == null ? "" : Value;
                // D is appended in parentheses and E on its own line, e.g. "12 (kg)" then E
                // beneath.
                if (!String.IsNullOrWhiteSpace(D))
                    s += " (" + D + ")";

                if(!String.IsNullOrWhiteSpace(E))
                    s += Environment.NewLine + E;

                return s;
            }
        }

        public pCtrl Ctrl
        {
            // KeyFunction is taken as 1-based, so 1 selects Owner.ctrl[0]; the unbracketed parse
            // defaults it to -1.
            get { return Owner.ctrl[KeyFunction - 1]; }
        }

        public string LinkValue
        {
            get
            {
                string sRet = string.Empty;

                // Without links the plain Value is the link value.
                if (links.Count == 0)
                {
                    return Value;
                }

                foreach (pLink pl in links)
                {
                    // Joins the linked fields' values with StringBreaker; only an empty last value
                    // is dropped with its separator, e.g. "AB","" gives "AB", while "AB","","CD"
                    // gives "AB", separator, separator, "CD".
                    if (String.IsNullOrEmpty(Owner.Fields[pl.Index].Value) && links.Last() == pl) break;
                    if (links.First() != pl) sRet += StringBreaker.ToString();
                    sRet += Owner.Fields[pl.Index].Value;
                }
                return sRet;
            }
        }

        public string DorveroLinkValue { get { return Functions.ConvertDorveroString(LinkValue); } }

        public string KeyValue
        {
            get
            {
                // Index 0 never counts as a key field, and a key field that is this field itself
                // is not prefixed; otherwise its value and a separator come before this field's
                // value, e.g. "K" + breaker + "V".
                if (KeyField > 0 && links.Count == 0 && Owner.Fields[KeyField] != this) return Owner.Fields[KeyField].Value + StringBreaker + Value;
                if (links.Count == 0) return Value;

                string sRet = "";
                // With links the key-field prefix comes before the same join that LinkValue
                // builds.
                if (KeyField > 0 && Owner.Fields[KeyField] != this) sRet = Owner.Fields[KeyField].Value + StringBreaker;

                foreach (pLink pl in links)
                {
                    if (String.IsNullOrEmpty(Owner.Fields[pl.Index].Value) && links.Last() == pl) break;
                    if (links.First() != pl) sRet += StringBreaker.ToString();
                    sRet += Owner.Fields[pl.Index].Value;
                }
                return sRet;
            }
        }

        public string DorveroKeyValue { get { return Functions.ConvertDorveroString(KeyValue); } }

        public string KeyLoadValue
        {
            get
            {
                // Same join as LinkValue but over loaded values, and without the key-field prefix
                // that KeyValue adds.
                if (links.Count == 0) return LoadValue;

                string sRet = "";

                foreach (pLink pl in links)
                {
                    if (String.IsNullOrEmpty(Owner.Fields[pl.Index].LoadValue) && links.Last() == pl) break;
                    if (links.First() != pl) sRet += StringBreaker.ToString();
                    sRet += Owner.Fields[pl.Index].LoadValue;
                }
                return sRet;
            }
        }

        public string DorveroKeyLoadValue { get { return Functions.ConvertDorveroString(KeyLoadValue); } }

        public char StringBreaker
        {
            get
            {
                // EditCode 0 joins with the Split character; any other edit code joins with the
                // Line character.
                if (EditCode == 0) return Owner.DorveroParameter.Char.Split;
                return Owner.DorveroParameter.Char.Line;
            }
        }

        public bool IsEndLineField
        {
            get
            {
                List<ParameterField> pfs = Owner.Fields.FindAll(x => x.Y == Y);
                // True when this is the last field in Owner.Fields order that shares its row Y.
                if (pfs.Count == 0 || pfs.Last() == this) return true;
                return false;
            }
        }

        public bool Dirty
        {
            get
            {
                return LoadValue != Value;
            }
        }

        public string PasswordText
        {
            get
            {
                String s = string.Empty;
                // One asterisk per character of Value, so the masked text keeps the real length.
                for (int i = 0; i < this.Value.Length; i++)
                    s += "*";

                return s;
            }
        }

        public Boolean HighLight { get; set; }

        private void SetupFieldData(string p)
        {
            SetupFieldData(p, false);
        }

        private void SetupFieldData(string p, bool update)
        {
            // Clearing first keeps links from a previous definition from piling up when UpdateData
            // re-parses.
            if (links.Count > 0) links.Clear();

            A = string.Empty;
            D = string.Empty;
            E = string.Empty;

            List<string> vs = SplitRow(p);

            // The trailing comma that SplitRow appends gives one extra empty word, which the
            // default branch skips.
            string[] words = vs[1].Split(',');

            int p_counter = 0;
            foreach (string word in words)
            {
                switch (p_counter)
                {
                    case 0:
                        SetType(Functions.GetIntValue(word, 0));
                        break;
                    case 1:
                        Y = Functions.GetIntValue(word, 0);
                        break;
                    case 2:
                        X = Functions.GetIntValue(word, 0);
                        break;
                    case 3:
                        ExternalLength = Functions.GetIntValue(word, 0);
                        break;
                    case 4:
                        InternalLength = Functions.GetIntValue(word, 0);
                        break;
                    case 5:
                        if (word.Length == 0)
                        {
                            EditCode = 0;
                        }
                        else
                        {
                            // An edit word such as "3[X]" splits into code 3 and, after its
                            // closing bracket is cut off, type "X".
                            string[] ew = word.Split('[');
                            EditCode = Functions.GetIntValue(ew[0], 0);
                            EditType = ew[1].Substring(0, ew[1].Length - 1);
                        }
                        break;
                    case 6:
                        KeyField = Functions.GetIntValue(word, 0);
                        break;
                    case 7:
                        if (word.Length == 0) break;
                        // A key function given as "n[4]" takes the number inside the brackets, 4;
                        // a bare "4" is read directly.
                        string[] kft = word.Split('[');
                        if (kft.Count() > 1)
                        {
                            kft = kft[1].Split(']');
                            KeyFunction = Functions.GetIntValue(kft[0], 0);
                        }
                        else
                            KeyFunction = Functions.GetIntValue(word, -1);
                        break;
                    case 8:
                        ErrorCode = Functions.GetIntValue(word, 0);
                        break;
                    case 9:
                        Altenative = Functions.GetIntValue(word, 0);
                        break;
                    case 10:
                        AltParam = Functions.GetIntValue(word, 0);
                        break;
                    default:
                        if (word.Length != 0)
                        {
                            // Tagged words look like "D[text]": the letter and "[" at the front
                            // and "]" at the end are cut off, and SplitRow's placeholder is turned
                            // back into commas.
                            string s = word.Substring(2, word.Length - 3).ToString();
                            switch (word[0])
                            {
                                case 'A':
                                    A = s.Replace(Values.SystemSplitCharCode, ',');
                                    break;
                                case 'D':
                                    D = Functions.ConvertDorveroString(s.Replace(Values.SystemSplitCharCode, ','));
                                    break;
                                case 'E':
                                    E = Functions.ConvertDorveroString(s.Replace(Values.SystemSplitCharCode, ','));
                                    break;
                                case 'F':
                                    F = Functions.GetIntValue(s, 0);
                                    break;
                                case 'G':
                                    G = Functions.GetIntValue(s, 0);
                                    break;
                                case 'I':
                                    I = Functions.GetIntValue(s, 0);
                                    break;
                                case 'M':
                                    // Link indexes inside "M[...]" were separated by the
                                    // placeholder in SplitRow, so they are split on it here, and
                                    // empty entries are skipped.
                                    foreach (string mi in s.Split(Values.SystemSplitCharCode))
                                    {

                                        if (mi.Length == 0) continue;
                                        links.Add(new pLink(Functions.GetIntValue(mi, 0)));
                                    }
                                    break;
                            }
                        }
                        break;
                }
                p_counter++;
            }
            // TrimEnd with an empty array trims trailing whitespace; CRLF is then folded to LF,
            // and Hint and LoadValue take the same text, so a freshly loaded field is not Dirty.
            Value = Functions.ConvertDorveroString(vs[0]).TrimEnd(new char[] { });
            Value = Value.Replace("\r\n", "\n");
            Hint = Value;
            LoadValue = Value;
            HighLight = false;
            // Change is raised only on a reload through UpdateData, after any ValueChange from the
            // new value.
            if (update) OnChange();
        }

        private void SetType(int typeId)
        {
            // The cast accepts any integer, so an unknown type id becomes an unnamed enum value.
            Type = (ParameterFieldType)typeId;
        }

        private List<string> SplitRow(string p)
        {
            // i counts parenthesis depth outside brackets, s counts bracket depth, and c is the
            // scan position.
            int i = 0;
            int s = 0;
            int c = 0;
            string sRet = string.Empty;

            // Expects p to start with "(": the scan stops at the parenthesis that brings the depth
            // back to 0, e.g. "(0,3,5,10)abc" stops at index 9.
            for (; c < p.Length; c++)
            {
                if (p[c] == '(' && s == 0) i++;
                if (p[c] == ')' && s == 0) i--;
                if (p[c] == '[') s++;
                // A "]" ends bracket mode only when followed by "," or ")", so a bracket closed
                // just before the closing parenthesis also ends it.
                if (p[c] == ']')
                    if (p[c + 1] == ',' || p[c + 1] == ')') s = 0;

                // Commas inside brackets become Values.SystemSplitCharCode, so the later split on
                // "," keeps bracketed lists such as links in one word.
                if (p[c] == ',' && s > 0) sRet += Values.SystemSplitCharCode.ToString();
                else sRet += p[c].ToString();

                if (i == 0) break;
            }
            // The first item is the text after the closing parenthesis; the second drops both
            // parentheses and adds a comma, e.g. "0,3,5,10,".
            return new List<string> { p.Substring(c + 1).ToString(), sRet.Substring(1, c - 1) + "," };
        }

        #region Debug

        public override string ToString()
        {
            return string.Format("{0},{1}: {2}", X, Y, Value);
        }

        public void UpdateData(ParameterField iField)
        {
            // Takes over all of the other field's definition, value and links; LoadValue is
            // replaced too, so the field is no longer Dirty.
            _end = Point.Empty;
            SetupFieldData(iField.loadString, true);
        }

        public bool IsTabStop()
        {
            // Only type 0 is a tab stop and editable; every other type is read-only.
            if ((int)Type == 0) return true;
            return false;
        }

        public bool IsReadOnly()
        {
            if ((int)Type != 0) return true;
            return false;
        }

        public void SetBounds(Rectangle bounds)
        {
            _bounds = bounds;
        }

        #endregion

        #region Reset

        public void ResetValue(string value)
        {
            Value = value;
        }
        public void ResetValue()
        {
            // Restores the loaded text, raising ValueChange only when the value actually differs.
            ResetValue(LoadValue);
        }

        #endregion
    }
}
