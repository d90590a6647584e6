/*
 * Holds the parsed fields of one screen, owned by a ParameterUint, and answers queries over them.
 * It finds fields by key, position or attribute, builds the primary key text from linked fields,
 * and moves focus between open fields. Edits go through UpdateField, which resolves a row and
 * column to a field and sets its Value. CompareTo walks another collection index by index and
 * raises DifferentFound once with the unprotected fields whose values differ. FocusField is worked
 * out on first read and cached in _focusField.
 */
using Dorvero.Core.Communication;
using Dorvero.Core.Constants;
using Dorvero.Core.MivaTra.Library;
using System;
using System.Collections.Generic;
using System.Linq;
namespace Dorvero.Core.MivaTra.DorveroParameter.Library
{
    public class FieldCollection : List<ParameterField>
    {
        private ParameterUint _uint;
        /// <summary>
        /// Cache for FocusField. It is null until first read, and it stays null, so it is retried,
        /// while the cursor position can't be resolved.
        /// </summary>
        private ParameterField _focusField;

        public FieldCollection(ParameterUint @uint) : base()
        {
            _uint = @uint;
            _focusField = null;
        }

        public ParameterUint Uint { get { return _uint; } }

        /// <summary>
        /// Form number 129 and an OverwriteParameter of Ok report clean outright. Otherwise the
        /// collection is dirty when any unprotected field bound to a text box has a Value that
        /// differs from its LoadValue.
        /// </summary>
        public bool Dirty
        {
            get
            {
                if (Uint.Form.Number == 129)
                    return false;
                else if (Uint.Form.OverwriteParameter.Equals(OverwriteParameter.Ok))
                    return false;
                else
                {
                    List<ParameterField> list = FindAll(x => x.TextBox != null && x.LoadValue != x.Value && x.Type.Equals(ParameterFieldType.Unprotected));
                    return list.Count > 0 ? true : false;
                }
            }
        }

        public ParameterField FormDataField
        {
            get
            {
                // First field with G equal to 11, or null. ParameterField also gives G 11 fields a
                // computed ExternalLength.
                return Find(x => x.G.Equals(11));
            }
        }

        public ParameterField AttachmentDocumentField
        {
            get { return Find(x => x.G.Equals(5)); }
        }

        public ParameterField PrimaryField
        {
            get
            {
                ParameterField retval;
                // A field with F equal to 4 wins. Failing that, the first unprotected field in
                // list order is used, and null is returned if neither exists.
                retval = Find(x => x.F.Equals(4)); 
                if (retval == null)
                    retval = Find(x => x.Type.Equals(ParameterFieldType.Unprotected));
                return retval;
            }
        }

        public string PrimaryKeyAsPasswordProtected
        {
            get
            {
                string retval = string.Empty;
                // One asterisk per character of PrimaryKey, e.g. a key "AB-12" gives "*****".
                for (int i = 0; i < PrimaryKey.Length; i++)
                    retval += "*";
                return retval;
            }
        }

        public string PrimaryKey
        {
            get
            {
                if (PrimaryField == null)
                    return string.Empty;
                // Without links, the primary field's own value is the key. With links, each linked
                // field, looked up by its list index, adds its value joined by the field's
                // StringBreaker. E.g. links 2 and 5 holding "A" and "B" with separator '-' give
                // "A-B".
                if (PrimaryField.links.Count == 0)
                    return PrimaryField.Value;
                string retval = string.Empty;
                foreach (pLink item in PrimaryField.links)
                {
                    // The separator goes in front of every link except those equal to the first
                    // link.
                    if (!PrimaryField.links.First().Equals(item))
                        retval += PrimaryField.StringBreaker;
                    retval += this[item.Index].Value;
                }
                // Drops one trailing separator when the final linked value ended with it. An empty
                // result, from a single link with an empty value, is returned as is.
                if (retval.Length > 0 && retval.Last().Equals(PrimaryField.StringBreaker))
                    retval = retval.Substring(0, retval.Length - 1);
                return retval;
            }
        }

        public bool AttachmentDocument
        {
            get { return AttachmentDocumentField == null ? false : true; }
        }

        public ParameterField FocusField
        {
            get
            {
                // Picks the unprotected field at the form's cursor position, counted in the list
                // order of UnprotectedFields. A position past that list makes the List indexer
                // throw ArgumentOutOfRangeException, which leaves the cache null so the next read
                // tries again. An IndexOutOfRangeException falls back to the field with F equal to
                // 4.
                if (_focusField == null)
                {
                    try
                    {
                        _focusField = UnprotectedFields[Uint.Form.CursorPosition];
                    }
                    catch (IndexOutOfRangeException)
                    {
                        _focusField = Find(x => x.F.Equals(4));
                    }
                    catch (ArgumentOutOfRangeException)
                    {
                        //do nothing
                    }
                }
                return _focusField;
            }
        }

        public List<ParameterField> UnprotectedFields
        {
            get
            {
                // Builds a new list on every call, in collection order, and FocusField indexes
                // into it.
                return FindAll(x => x.Type.Equals(ParameterFieldType.Unprotected));
            }
        }

        public List<ParameterField> SqlSelectedFields
        {
            get { return FindAll(x => x.SqlSelected.Equals(true)); }
        }

        public string SqlSelectedString
        {
            get
            {
                string retval = string.Empty;
                if (SqlSelectedFields.Count <= 0)
                    return retval;
                foreach (ParameterField item in SqlSelectedFields)
                {
                    // Each selected field becomes a linear screen offset: row times load-area
                    // width plus column. E.g. Y 2, X 5 on a width of 80 gives 165. Offsets are
                    // comma-joined in list order, and no selection gives an empty string.
                    int pos = item.Y * item.Owner.Form.LoadArea.X + item.X;
                    if (!string.IsNullOrEmpty(retval))
                        retval += ",";
                    retval += pos;
                }
                return retval;
            }
        }

        public event EventHandler<DifferentFoundEventArgs> DifferentFound;
        protected virtual void OnDifferentFound(DifferentCollection fields, bool replace)
        {
            if (DifferentFound != null)
                DifferentFound(this, new DifferentFoundEventArgs(fields, replace));
        }

        /// <summary>
        /// SqlSelectedFields returns a separate list, so clearing the flags doesn't disturb the
        /// loop. Each field that changes raises its own SqlSelectedChange.
        /// </summary>
        public void ResetSelectedFields()
        {
            foreach (ParameterField field in SqlSelectedFields)
            {
                field.SqlSelected = false;
            }
        }

        public List<ParameterField> GetErrorMessagesFieldList()
        {
            // E is never null after parsing because SetupFieldData resets it to an empty string.
            return FindAll(x => x.E.Length > 0 && x.ErrorCode.Equals(2));
        }

        public ParameterField GetFieldByKey(string key)
        {
            return GetFieldByKey(key, 0);
        }

        public ParameterField GetFieldByKey(string key, int offset)
        {
            // offset picks among fields that share key A, in list order. Null is returned when
            // there are offset or fewer matches, e.g. offset 1 with a single match.
            List<ParameterField> fields = FindAll(x => x.A.Equals(key));
            return fields.Count > offset ? fields[offset] : null;
        }

        public string GetValueByKey(string key, int offset)
        {
            // Same lookup as GetFieldByKey but with no bounds check. An offset at or past the
            // match count throws ArgumentOutOfRangeException from the list indexer.
            List<ParameterField> fields = FindAll(x => x.A.Equals(key));
            return fields[offset].Value;
        }

        public void UpdateField(int lineId, string value)
        {
            // lineId is an index into this list. Its row and column are then looked up again
            // through GetField, which returns the first field at that position.
            UpdateField(this[lineId].Y, this[lineId].X, value);
        }

        public void UpdateField(int lineId, DateTime value)
        {
            UpdateField(this[lineId].Y, this[lineId].X, value);
        }

        public void UpdateField(int y, int x, DateTime value)
        {
            // DateTime.MinValue stands for no date and clears the field. Any other date is
            // formatted by Functions.ConvertToDorveroDateTime using the target field's EditType.
            if (value.Equals(DateTime.MinValue))
            {
                UpdateField(y, x, string.Empty);
                return;
            }
            try
            {
                ParameterField iField = GetField(y, x);
                UpdateField(y, x, Functions.ConvertToDorveroDateTime(value, iField.EditType));
            }
            catch (ArgumentNullException ex)
            {
                throw new MivaTraException(string.Format("Field was not found {0},{1}", y, x), ex);
            }
        }

        public void UpdateField(int y, int x, string value)
        {
            try
            {
                ParameterField iField = GetField(y, x);
                iField.Value = value;
            }
            catch (ArgumentNullException ex)
            {
                throw new MivaTraException(string.Format("Field was not found {0},{1}", y, x), ex);
            }
        }

        public ParameterField GetField(int lineId)
        {
            try
            {
                return this[lineId];
            }
            catch (ArgumentNullException ex)
            {
                throw new MivaTraException(string.Format("Field was not found {0}", lineId), ex);
            }
        }

        public ParameterField GetField(int y, int x)
        {
            ParameterField retval;
            try
            {
                // Find returns null when no field sits exactly at (y, x).
                retval = Find(a => a.Y.Equals(y) && a.X.Equals(x));
            }
            catch (ArgumentNullException ex)
            {
                throw new MivaTraException(string.Format("Field was not found {0},{1}", y, x), ex);
            }
            return retval;
        }

        public void CompareTo(FieldCollection fields, bool replace)
        {
            // Pairs fields by list index, not by screen position, and stops at the end of the
            // shorter collection. Each difference is stored as this collection's field together
            // with the other collection's value.
            DifferentCollection list = new DifferentCollection();
            int i = 0;
            while (i < fields.Count && i < this.Count)
            {
                ParameterField iFieldA = fields[i];
                ParameterField iFieldB = this[i];
                if (iFieldA.Type != iFieldB.Type)
                {
                    // The increment must happen before continue, because the shared increment at
                    // the end of the loop is skipped.
                    i++;
                    continue;
                }
                switch (iFieldA.Type)
                {
                    case ParameterFieldType.Unprotected:
                        // A primary field of this collection that already holds a value is never
                        // taken over from the other collection. A differing value counts only when
                        // both fields share X and Y.
                        if ((PrimaryField == iFieldB) && iFieldB.Value != string.Empty)
                        {
                            //do nothing
                        }
                        else if (iFieldA.Value != iFieldB.Value && iFieldA.X.Equals(iFieldB.X) && iFieldA.Y.Equals(iFieldB.Y))
                        {
                            list.Add(iFieldB, iFieldA.Value);
                        }
                        break;
                }
                i++;
            }
            // The event is raised at most once, carrying every difference, and replace is passed
            // through unchanged.
            if (list.HasDifferent)
                OnDifferentFound(list, replace);
        }

        public void Upper()
        {
            List<ParameterField> fields = FindAll(x => x.Type.Equals(ParameterFieldType.Unprotected));
            foreach (ParameterField field in fields)
            {
                // Each field whose text actually changes raises ValueChange through the Value
                // setter.
                field.Value = field.Value.ToUpper();
            }
        }

        public List<ParameterField> GetItemsInAdresseOrder()
        {
            return GetItemsInAdresseOrder(ParameterFieldType.Unprotected);
        }
        public List<ParameterField> GetItemsInAdresseOrder(ParameterFieldType type)
        {
            List<ParameterField> list = FindAll(x => x.Type == type);
            // OrderAdresse is X times the work-area height plus Y, so the order is by column
            // first, then by row. E.g. with height 24, X 0 Y 20 scores 20 and comes before X 1 Y
            // 3, which scores 27.
            return list.OrderBy(x => x.OrderAdresse).ToList();
        }

        public ParameterField GetNextOpenField(ParameterField sender, int delta, bool control)
        {
            // Without control, the move goes to another row through NextLine. With control, it
            // steps one place through fields of the sender's type in address order and wraps at
            // both ends. Only the sign of delta matters, and zero counts as backward.
            if (!control)
            {
                return NextLine(sender, delta);
            }
            List<ParameterField> fields = GetItemsInAdresseOrder(sender.Type);
            int pos = fields.IndexOf(sender);
            if (delta <= 0)
            {
                if (pos == 0)
                    pos = fields.Count - 1;
                else
                    pos -= 1;
            }
            else
            {
                if (pos == fields.Count - 1)
                    pos = 0;
                else
                    pos += 1;
            }
            return fields[pos];
        }

        private ParameterField NextLine(ParameterField sender, int delta)
        {
            // Searches outward from the sender's row, one row further each time a row has no field
            // of the sender's type. Going down past MaxY wraps to row 0, and going up past 0 wraps
            // to MaxY.
            int startY = sender.Y;
            int add = -1;
            if (delta > 0)
                add = 1;
            List<ParameterField> fields;
            ParameterField retval;
            bool restart = false;
            while (true)
            {
                fields = FindAll(x => x.Type.Equals(sender.Type) && x.Y.Equals(startY + add));
                if (fields.Count == 0)
                {
                    restart = true;
                    if (delta > 0)
                    {
                        if (startY + ++add > Uint.Form.MaxY)
                        {
                            startY = 0;
                            add = 0;
                        }
                    }
                    else if (startY + --add < 0)
                    {
                        startY = Uint.Form.MaxY;
                        add = 0;
                    }
                }
                else
                    break;
            }
            retval = fields.Find(x => x.X.Equals(sender.X));
            // The field in the sender's column is used only when the very next row had matches.
            // After any skipped row, the row's first field in list order is returned instead. E.g.
            // from row 5 column 10 downward with row 6 empty, row 7's first field is chosen.
            if (retval != null && !restart)
                return retval;
            else
                return fields.First();
        }

        public ParameterField GetInsertRemoveField(int y)
        {
            // Field on row y whose G is 15, or null.
            return Find(x => x.Y.Equals(y) && x.G.Equals(15));
        }

        public void ClearAll()
        {
            // First() throws InvalidOperationException on an empty collection.
            ClearAll(this.First());
        }

        public void ClearAll(ParameterField field)
        {
            if (field == null) return;
            int index = IndexOf(field);
            // Blanks every unprotected field from the given field's index to the end, leaving
            // earlier fields untouched. Each field whose value changes raises ValueChange.
            for (int i = index; i < Count; i++)
            {
                if (this[i].Type == ParameterFieldType.Unprotected)
                {
                    this[i].Value = string.Empty;
                }
            }
        }
    }
}
