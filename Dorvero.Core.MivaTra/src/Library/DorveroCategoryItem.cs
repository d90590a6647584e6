/*
 * Holds one category entry, built from separate values, copied from another entry, or parsed from
 * a string whose fields are separated by character code 4. Equality and hash code both rest on
 * Code alone, which is how the group collection finds an entry to overwrite through Update.
 */
using Dorvero.Core.Constants.Library;
using System;
using System.Linq;

namespace Dorvero.Core.MivaTra.Library {
    public class DorveroCategoryItem {
        private int _categotyId;
        private string _code;
        private string _title;
        private Color _colorCode;
        private string _description;
        private bool _checked;

        public DorveroCategoryItem(int catId, string value) {
            _categotyId = catId;
            // Every constructor except the copy constructor starts an item as checked; the copy
            // keeps the source's Checked value.
            _checked = true;
            // Fields are taken by position as code, title, color and description. Extra fields are
            // ignored and missing ones stay null, so "A" + char 4 + "Alpha" gives code "A", title
            // "Alpha", and a null color and description.
            string[]  tmp = value.Split(Convert.ToChar(4));
            for (int i = 0; i < tmp.Count(); i++) {
                switch (i) {
                    case 0:
                        _code = tmp[i];
                        break;
                    case 1:
                        _title = tmp[i];
                        break;
                    case 2:
                        _colorCode = new Color(tmp[i]);
                        break;
                    case 3:
                        _description = tmp[i];
                        break;
                    default:
                        break;
                }
            }
        }

        public DorveroCategoryItem(int catId, string code, string title) {
            _categotyId = catId;
            _code = code;
            _title = title;
            _colorCode = null;
            _description = string.Empty;
            _checked = true;

        }

        public DorveroCategoryItem(int catId, string code, string title, Color colorCode, string description) {
            _categotyId = catId;
            _code = code;
            _title = title;
            _colorCode = colorCode;
            _description = description;
            _checked = true;
        }
        /// <summary>
        /// Copies every field, CategotyId included, so the new item is equal to its source by Code.
        /// </summary>
        public DorveroCategoryItem(DorveroCategoryItem dorveroCategoryItem) {
            _code = dorveroCategoryItem.Code;
            _title = dorveroCategoryItem.Title;
            _colorCode = dorveroCategoryItem.ColorCode;
            _description = dorveroCategoryItem.Description;
            _checked = dorveroCategoryItem.Checked;
            _categotyId = dorveroCategoryItem.CategotyId;
        }
        public override bool Equals(object obj) {
            // Equality is by Code only; a non-DorveroCategoryItem argument throws an
            // InvalidCastException instead of returning false, and a null argument a
            // NullReferenceException.
            return ((DorveroCategoryItem)obj).Code == Code;
        }
        /// <summary>
        /// Hashes only Code to stay consistent with Equals; a null Code throws here.
        /// </summary>
        public override int GetHashCode() {
            return Code.GetHashCode();
        }
        public int CategotyId { get { return _categotyId; } }
        public string Code { get { return _code; } }
        public string Title { get { return _title; } }
        public Color ColorCode { get { return _colorCode; } }
        public string Description { get { return _description; } }
        public bool Checked { get { return _checked; } }
        /// <summary>
        /// Overwrites every field, Code and Checked included. DorveroCategoryGroupCollection calls
        /// it only after a Code match, so on that path Code stays the same.
        /// </summary>
        public void Update(DorveroCategoryItem categoryItem) {
            _categotyId = categoryItem.CategotyId;
            _code = categoryItem.Code;
            _title = categoryItem.Title;
            _colorCode = categoryItem.ColorCode;
            _description = categoryItem.Description;
            _checked = categoryItem.Checked;
        }

    }

    public class DorveroCategoryItemEventArgs {
        public DorveroCategoryItem Item { get; private set; }
        public DorveroCategoryItemEventArgs(DorveroCategoryItem item) {
            this.Item = item;
        }
    }
}
