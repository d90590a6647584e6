using Dorvero.Core.Constants;
using Dorvero.Core.MivaTra.Library;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Dorvero.Core.MivaTra.DorveroParameter.Library
{
    /// <summary>
    /// Represents a collection of ParameterFields on a Dorvero Screen
    /// </summary>
    public class FieldCollection : List<ParameterField>
    {
        #region Variables

        /// <summary>
        /// The Parameter uint that owns this field collection
        /// </summary>
        private ParameterUint _uint;

        /// <summary>
        /// The field with the focus
        /// </summary>
        private ParameterField _focusField;

        #endregion Variables

        #region Events

        #region DifferentFound

        /// <summary>
        /// Occurs when the system detects one or more Differences between this Collection and a compared one
        /// </summary>
        public event EventHandler<DifferentFoundEventArgs> DifferentFound;

        #endregion DifferentFound

        #region NoDifferentFound

        /// <summary>
        /// Occurs when the system detects no Differences between this Collection and a compared one
        /// </summary>
        public event EventHandler<EventArgs> NoDifferentFound;

        #endregion NoDifferentFound

        #endregion Events

        #region Constructor

        /// <summary>
        /// Initializes a new FieldCollection which is owned by the specified Parameter uint.
        /// </summary>
        /// <param name="uint"></param>
        public FieldCollection(ParameterUint @uint)
        { _uint = @uint; _focusField = null; }

        #endregion Constructor

        #region Properties

        /// <summary>
        /// Gets the Parameter uint that owns this Field Collection
        /// </summary>
        public ParameterUint Uint
        {
            get { return _uint; }
        }

        /// <summary>
        /// Gets a boolean value indicating whether this Collection contains dirty fields
        /// </summary>
        public bool Dirty
        {
            get
            {
                if (Uint.Form.Number == 129)
                {
                    return false;
                }
                if (Uint.Form.OverwriteParameter == OverwriteParameter.Ok)
                {
                    return false;
                }

                return FindAll(x => x.TextBox != null && x.LoadValue != x.Value && x.Type == ParameterFieldType.Unprotected).Count != 0;
            }
        }

        /// <summary>
        /// Gets the Parameter field containing the Form Data
        /// </summary>
        public ParameterField FormDataField
        { get { return Find(x => x.G == 11); } }

        /// <summary>
        /// Gets the Parameter field containing the Language
        /// </summary>
        public ParameterField LanguageField
        { get { return Find(x => x.F == 10); } }

        /// <summary>
        /// Gets the Parameter field containing the Attachment Document
        /// </summary>
        public ParameterField AttachmentDocumentField
        { get { return Find(x => x.G.Equals(5)); } }

        /// <summary>
        /// Gets the Primary Parameter field
        /// </summary>
        public ParameterField PrimaryField
        {
            get
            {
                var result = Find(x => x.F.Equals(4));
                if (result == null)
                {
                    result = Find(x => x.Type.Equals(ParameterFieldType.Unprotected));
                }
                return result;
            }
        }

        /// <summary>
        /// Gets the Primary Parameter Key related to the Primary Field as Password protected
        /// </summary>
        public string PrimaryKeyAsPasswordProtected
        {
            get
            {
                string result = string.Empty;
                for (int i = 0; i < PrimaryKey.Length; i++)
                {
                    result += "*";
                }

                return result;
            }
        }

        /// <summary>
        /// Gets the Primary Parameter Key related to the Primary Field
        /// </summary>
        public string PrimaryKey
        {
            get
            {
                if (PrimaryField == null)
                {
                    return string.Empty;
                }
                if (PrimaryField.links.Count == 0)
                {
                    return PrimaryField.Value;
                }

                string result = string.Empty;
                foreach (pLink link in PrimaryField.links)
                {
                    if (PrimaryField.links.First() != link)
                    {
                        result += PrimaryField.StringBreaker;
                    }
                    result += this[link.Index].Value;
                }

                if (result.Length > 0 && result.Last() == PrimaryField.StringBreaker)
                {
                    result = result.Substring(0, result.Length - 1);
                }

                return result;
            }
        }

        public string FirstKey
        {
            get
            {
                if (PrimaryField == null)
                {
                    return string.Empty;
                }
                if (PrimaryField.links.Count == 0)
                {
                    return PrimaryField.Value;
                }

                foreach (pLink link in PrimaryField.links)
                {
                    return this[link.Index].Value;
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// Gets a boolean value indicating whether this screen contains an Attachment Document Link
        /// </summary>
        public bool AttachmentDocument
        {
            get
            {
                if (AttachmentDocumentField != null)
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Gets the field which has the focus
        /// </summary>
        public ParameterField FocusField
        {
            get
            {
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
                        _focusField = Find(x => x.F.Equals(4));
                    }
                }

                return _focusField;
            }
        }

        /// <summary>
        /// Gets the listr of unprotected Parameter fields
        /// </summary>
        public List<ParameterField> UnprotectedFields
        { get { return FindAll(x => x.Type.Equals(ParameterFieldType.Unprotected)); } }

        /// <summary>
        /// Gets all fields with the SqlSelected Property true
        /// </summary>
        public List<ParameterField> SqlSelectedFields
        { get { return FindAll(x => x.SqlSelected.Equals(true)); } }

        /// <summary>
        /// Gets a combined value string that hold all selected Fields
        /// </summary>
        public string SqlSelectedString
        {
            get
            {
                string result = string.Empty;
                if (SqlSelectedFields.Count <= 0)
                {
                    return result;
                }

                foreach (ParameterField field in SqlSelectedFields)
                {
                    var q = field.Y * field.Owner.Form.LoadArea.X + field.X;
                    if (!string.IsNullOrEmpty(result))
                    {
                        result += ",";
                    }

                    result += q.ToString();
                }

                return result;
            }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Raises the DifferentFound event.
        /// </summary>
        /// <param name="fields">An object that contains the list of different fields and the new values.</param>
        /// <param name="replace">True to replace the primary key.</param>
        protected virtual void OnDifferentFound(DifferentCollection fields, bool replace)
        {
            DifferentFound?.Invoke(this, new DifferentFoundEventArgs(fields, replace));
        }

        /// <summary>
        /// Raises the NoDifferentFound event.
        /// </summary>
        protected virtual void OnNoDifferentFound()
        {
            NoDifferentFound?.Invoke(this, new EventArgs());
        }

        /// <summary>
        /// Remove all selection from all SqlSelectable Fields
        /// </summary>
        public void ResetSelectedFields()
        {
            foreach (ParameterField field in SqlSelectedFields)
            {
                field.SqlSelected = false;
            }
        }

        /// <summary>
        /// Returns all fields that carry an error message with error code 2
        /// </summary>
        /// <returns></returns>
        public List<ParameterField> GetErrorMessagesFieldList()
        {
            return FindAll(x => x.E.Length > 0 && x.ErrorCode == 2);
        }

        /// <summary>
        /// Returns the first field with the specified key
        /// </summary>
        /// <param name="key">The key of the field.</param>
        /// <returns></returns>
        public ParameterField GetFieldByKey(string key)
        {
            return GetFieldByKey(key, 0);
        }

        /// <summary>
        /// Returns the field with the specified key at the specified offset
        /// </summary>
        /// <param name="key">The key of the field.</param>
        /// <param name="offset">The offset within all fields with this key.</param>
        /// <returns>The field or null if no such field exists</returns>
        public ParameterField GetFieldByKey(string key, int offset)
        {
            List<ParameterField> fields = FindAll(x => x.A.Equals(key));
            if (fields.Count <= offset)
            {
                return null;
            }

            return fields[offset];
        }

        /// <summary>
        /// Returns the value of the field with the specified key at the specified offset
        /// </summary>
        /// <param name="key">The key of the field.</param>
        /// <param name="offset">The offset within all fields with this key.</param>
        /// <returns></returns>
        public string GetValueByKey(string key, int offset)
        {
            return FindAll(x => x.A.Equals(key))[offset].Value;
        }

        /// <summary>
        /// Updates a specified field with a new Value
        /// </summary>
        /// <param name="lineId">Uses the Sorting Order Number to select the field for update.</param>
        /// <param name="value">Sets a new Value on the selected field.</param>
        public void UpdateField(int lineId, string value)
        {
            UpdateField(this[lineId].Y, this[lineId].X, value);
        }

        /// <summary>
        /// Updates a specified with a new DORVERO encoded date
        /// </summary>
        /// <param name="lineId">Uses the Sorting Order Number to select the field for update.</param>
        /// <param name="value">Sets a new Value on the selected field. Converts a .NET encoded DateTime into DORVERO DateTime format.</param>
        public void UpdateField(int lineId, DateTime value)
        {
            UpdateField(this[lineId].Y, this[lineId].X, value);
        }

        /// <summary>
        /// Updates a specified with a new DORVERO encoded date
        /// </summary>
        /// <param name="y">Uses the Y Coordination position to select the field for update.</param>
        /// <param name="x">Uses the X Coordination position to select the field for update.</param>
        /// <param name="value">Sets a new Value on the selected field. Converts a .NET encoded DateTime into DORVERO DateTime format.</param>
        public void UpdateField(int y, int x, DateTime value)
        {
            if (value == DateTime.MinValue)
            {
                UpdateField(y, x, string.Empty);
            }
            else
            {
                try
                {
                    var field = GetField(y, x);
                    if (field == null)
                    {
                        throw new ArgumentNullException("field");
                    }
                    UpdateField(y, x, Functions.ConvertToDorveroDateTime(value, field.EditType));
                }
                catch (ArgumentNullException ex) { throw new MivaTraException(string.Format("Field was not found {0},{1}", y, x), ex); }
            }
        }

        /// <summary>
        /// Updates a specified field with a new Value
        /// </summary>
        /// <param name="y">Uses the Y Coordination position to select the field for update.</param>
        /// <param name="x">Uses the X Coordination position to select the field for update.</param>
        /// <param name="value">Sets a new Value on the selected field.</param>
        public void UpdateField(int y, int x, string value)
        {
            try
            {
                var field = GetField(y, x);
                if (field == null)
                {
                    throw new ArgumentNullException("field");
                }
                field.Value = value;
            }
            catch (ArgumentNullException ex) { throw new MivaTraException(string.Format("Field was not found {0},{1}", y, x), ex); }
        }

        /// <summary>
        /// Returns the ParameterField with the specified line position
        /// </summary>
        /// <param name="lineId">The Index of the List where the Field is stored. <br /> remember: The index of the list is the Sort Number and not the Screen Position! </param>
        /// <returns></returns>
        public ParameterField GetField(int lineId)
        {
            try
            {
                return this[lineId];
            }
            catch (ArgumentNullException ex) { throw new MivaTraException(string.Format("Field was not found {0}", lineId), ex); }
        }

        /// <summary>
        /// Returns the ParameterField that is located at the specified Y position.
        /// </summary>
        /// <param name="y">Uses the Y Coordination position to select the field.</param>
        /// <param name="x">Uses the X Coordination position to select the field.</param>
        /// <returns></returns>
        public ParameterField GetField(int y, int x)
        {
            try
            {
                return Find(a => a.Y == y && a.X == x);
            }
            catch (ArgumentNullException ex) { throw new MivaTraException(string.Format("Field was not found {0},{1}", y, x), ex); }
        }

        /// <summary>
        /// Compares this ParameterField with the specified one using the strict mode.
        /// </summary>
        /// <param name="fields">The collection that you want to compare</param>
        /// <param name="replace">True if you wish to replace the primary key after the comparison</param>
        public void CompareTo(FieldCollection fields, bool replace)
        {
            CompareTo(fields, replace, false);
        }

        /// <summary>
        /// Compares this ParameterField with the specified one using the specified comparison mode.
        /// </summary>
        /// <param name="fields">The collection that you want to compare</param>
        /// <param name="replace">True if you wish to replace the primary key after the comparison</param>
        /// <param name="fuzziMode">True if you wish to ignore coordinate positions during comparison</param>
        public void CompareTo(FieldCollection fields, bool replace, bool fuzziMode)
        {
            #region Initialize

            DifferentCollection differents = new DifferentCollection();

            #endregion Initialize

            #region Evaluate Fields

            for (int i = 0; i < fields.Count && i < Count; i++)
            {
                ParameterField compareField = fields[i];
                ParameterField field = this[i];

                if (compareField.X != field.X || compareField.Y != field.Y)
                {
                    if (!fuzziMode)
                    {
                        throw new FuzziModeException();
                    }
                }
                if (compareField.Type == field.Type && field.Type == ParameterFieldType.Unprotected)
                {
                    if (PrimaryField != field || field.Value == string.Empty)
                    {
                        if (compareField.Value != field.Value && (compareField.X == field.X && compareField.Y == field.Y || fuzziMode))
                        {
                            differents.Add(field, compareField.Value);
                        }
                    }
                }
            }

            #endregion Evaluate Fields

            #region Raise Events

            if (differents.HasDifferent)
            {
                OnDifferentFound(differents, replace);
            }
            else
            {
                OnNoDifferentFound();
            }

            #endregion Raise Events
        }

        /// <summary>
        /// Compares this ParameterField with the specified one using the strict mode.
        /// </summary>
        /// <param name="fields">The collection that you want to compare</param>
        public bool IsDifferentTo(FieldCollection fields)
        {
            for (int i = 0; i < fields.Count && i < Count; i++)
            {
                ParameterField compareField = fields[i];
                ParameterField field = this[i];

                if (PrimaryField != field || field.Value == string.Empty)
                {
                    if (compareField.TextBoxValue != field.TextBoxValue && compareField.X == field.X && compareField.Y == field.Y)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Converts all unprotected fields into upper case fields
        /// </summary>
        public void Upper()
        {
            List<ParameterField> fields = FindAll(x => x.Type == ParameterFieldType.Unprotected);
            foreach (ParameterField field in fields)
            {
                field.Value = field.Value.ToUpper();
            }
        }

        /// <summary>
        /// Returns a collection of unprotected fields that is sorted using the adresse order number.
        /// </summary>
        /// <returns></returns>
        public List<ParameterField> GetItemsInAdresseOrder()
        {
            return GetItemsInAdresseOrder(ParameterFieldType.Unprotected);
        }

        /// <summary>
        /// Returns a collection of specified type fields that is sorted using the adresse order number.
        /// </summary>
        /// <param name="type">The type of field you wish to retrieve</param>
        /// <returns></returns>
        public List<ParameterField> GetItemsInAdresseOrder(ParameterFieldType type)
        {
            return FindAll(x => x.Type == type).OrderBy(x => x.OrderAdresse).ToList();
        }

        /// <summary>
        /// Returns the next open field. An open field is a field that is NOT protected have links and validations.
        /// </summary>
        /// <param name="sender">The field with the Focus</param>
        /// <param name="delta">The direction in which the open field should be found. A positive value selects the next field and any other value selects the previous field.</param>
        /// <param name="control">False: AltGroup in the line of the sender must be returned and the sender itself will be used if no AltGroup Fields can be found. <br /> True: AltGroup fields must be returned and the sender will be the starting point.</param>
        /// <returns>Returns the next open field</returns>
        public ParameterField GetNextOpenField(ParameterField sender, int delta, bool control)
        {
            if (!control)
            {
                return NextLine(sender, delta);
            }
            
            List<ParameterField> alt = GetItemsInAdresseOrder(sender.Type);
            int index = alt.IndexOf(sender);
            if (delta <= 0)
            {
                if (index == 0)
                {
                    index = alt.Count - 1;
                }
                else
                {
                    index--;
                }
            }
            else
            {
                if (index == alt.Count - 1)
                {
                    index = 0;
                }
                else
                {
                    index++;
                }
            }

            return alt[index];
        }

        /// <summary>
        /// Finds and returns the next or the previous field in the list below or above the sender
        /// </summary>
        /// <param name="sender">The field with the starting point for the search</param>
        /// <param name="delta">The direction in which the open field should be found. A positive value selects the next field and any other value selects the previous field.</param>
        /// <returns>A ParameterField containing the data of the next or the previous field in the list below or above the sender</returns>
        private ParameterField NextLine(ParameterField sender, int delta)
        {
            int startY = sender.Y;
            int add = -1;
            if (delta > 0)
            {
                add = 1;
            }
            List<ParameterField> list;
            bool skipped = false;

            while (true)
            {
                // try to get all the fields which are on the next or prev line
                list = FindAll(x => x.Type == sender.Type && x.Y == startY + add);
                if (list.Count != 0)
                { break; }

                // if there are no fields on that line, move one line further
                // and wrap around at the borders of the screen
                skipped = true;
                if (delta > 0)
                {
                    if (startY + ++add > Uint.Form.MaxY)
                    {
                        startY = 0; add = 0;
                    }
                }
                else
                {
                    if (startY + --add < 0)
                    {
                        startY = Uint.Form.MaxY; add = 0;
                    }
                }
            }

            // try to find a field in the list of fields on the next or prev line that has the same X position as the sender
            ParameterField prev = list.Find(x => x.X == sender.X);
            if (prev != null && !skipped)   //  if such field is found on the directly adjacent line, then return it
            { return prev; }

            // otherwise, just return the first field from the list
            return list.First();
        }

        /// <summary>
        /// Returns a parameter field that is used to insert or remove records.
        /// </summary>
        /// <param name="y">The fields Y coordinate position.</param>
        /// <returns></returns>
        public ParameterField GetInsertRemoveField(int y)
        {
            return Find(x => x.Y == y && x.G == 15);
        }

        /// <summary>
        /// Clears all Unprotected fields and everything after the first parameter field
        /// </summary>
        public void ClearAll()
        {
            ClearAll(this.First());
        }
        /// <summary>
        /// Clears all Unprotected fields after the specified field
        /// </summary>
        /// <param name="field">The field from which the clear all procedure shall start</param>
        public void ClearAll(ParameterField field)
        {
            if (field == null) { return; }
            for (int i = IndexOf(field); i < Count; i++)
            {
                if (this[i].Type == ParameterFieldType.Unprotected)
                {
                    this[i].Value = string.Empty;
                }
            }
        }
        #endregion Methods
    }
}
