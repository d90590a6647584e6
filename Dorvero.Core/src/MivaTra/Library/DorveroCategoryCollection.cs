/*
 * Keeps a list of categories, each with its own list of items, and passes item add and update
 * notices from every category's item list up to listeners on the category list. A category's `Add`
 * wires itself to the new category's item list before storing it, so item events raised later
 * reach whoever subscribed to the category list. An item list merges by `Code`: a known code
 * updates the stored item in place, and a new code appends. Character code 4 is the field
 * separator both when category headers are joined and when item text is split.
 */
namespace Dorvero.Core.MivaTra.Library
{
    using System;
    using System.Collections.Generic;
    using MivaTra.DorveroParameter.Library;
    using System.Linq;
    using Constants.Library;
    using System.Text;

    /// <summary>
    /// The `Add` method here hides `List.Add` rather than overriding it, so items added through a
    /// `List&lt;DorveroCategory&gt;` reference, `AddRange` or `Insert` skip the title check and the
    /// event wiring.
    /// </summary>
    public class DorveroCategoryCollection : List<DorveroCategory>
    {
        public event EventHandler<CategoryAddedEventArgs> CategoryAdded;
        protected virtual void OnCategoryAdded(CategoryAddedEventArgs e)
        {
            CategoryAdded?.Invoke(this, e);
        }

        /// <summary>
        /// A category whose `Title` already exists is dropped silently: its item events are never
        /// wired and `CategoryAdded` is not raised. Wiring happens before `base.Add`, so the
        /// category's item events are forwarded from the moment it is in the list.
        /// </summary>
        public new void Add(DorveroCategory item)
        {
            if (Find(x => x.Title.Equals(item.Title)) != null)
                return;

            item.CategoryGroups.DorveroCategoryItemAdded += new EventHandler<DorveroCategoryItemEventArgs>(CategoryGroups_DorveroCategoryItemAdded);
            item.CategoryGroups.DorveroCategoryItemUpdated += new EventHandler<DorveroCategoryItemEventArgs>(CategoryGroups_DorveroCategoryItemUpdated);

            base.Add(item);
            OnCategoryAdded(new CategoryAddedEventArgs(item));
        }

        public event EventHandler<DorveroCategoryItemEventArgs> DorveroCategoryItemAdded;
        protected virtual void OnDorveroCategoryItemAdded(object s, DorveroCategoryItemEventArgs e)
        {
            DorveroCategoryItemAdded?.Invoke(s, e);
        }


        public event EventHandler<DorveroCategoryItemEventArgs> DorveroCategoryItemUpdated;
        protected virtual void OnDorveroCategoryItemUpdated(object s, DorveroCategoryItemEventArgs e)
        {
            DorveroCategoryItemUpdated?.Invoke(s, e);
        }

        /// <summary>
        /// The `sender` passed on is the category's `DorveroCategoryGroupCollection`, not this
        /// collection, so listeners can tell which category's item list raised the event.
        /// </summary>
        void CategoryGroups_DorveroCategoryItemUpdated(object sender, DorveroCategoryItemEventArgs e)
        {
            OnDorveroCategoryItemUpdated(sender, e);
        }

        void CategoryGroups_DorveroCategoryItemAdded(object sender, DorveroCategoryItemEventArgs e)
        {
            OnDorveroCategoryItemAdded(sender, e);
        }

        /// <summary>
        /// Produces one string per category, in list order, as Title, character 4, then `Ctrl`
        /// formatted by its own `ToString`.
        /// </summary>
        public string[] GetHeaders()
        {
            string[] retVal = new string[Count];
            for (int i = 0; i < retVal.Length; i++)
                retVal[i] = new StringBuilder().AppendFormat("{0}{1}{2}", this[i].Title, Convert.ToChar(4), this[i].Ctrl).ToString();

            return retVal;
        }
    }

    public class DorveroCategory
    {
        /// <summary>
        /// Title is normalised: the first character is kept as given, and the rest is lower-cased,
        /// with underscores turned into spaces and trailing whitespace trimmed. For example,
        /// "ORDER_TYPE " gives "O" plus "rder type", which is "Order type". An empty title fails at
        /// `title[0]` with an index exception.
        /// </summary>
        public DorveroCategory(string title, string ctrl)
        {
            _title = new StringBuilder().AppendFormat("{0}{1}", title[0], title.Substring(1).ToLower().Replace('_', ' ').TrimEnd()).ToString();
            _ctrl = new pCtrl(ctrl);
            _categoryGroups = new DorveroCategoryGroupCollection();
        }

        private string _title;
        public string Title { get { return _title; } }

        private pCtrl _ctrl;
        public pCtrl Ctrl { get { return _ctrl; } }

        private DorveroCategoryGroupCollection _categoryGroups;
        public DorveroCategoryGroupCollection CategoryGroups { get { return _categoryGroups; } }

        public override string ToString()
        {
            return Title;
        }
    }

    /// <summary>
    /// The `Add` method here is hidden rather than overridden, so only calls made through this type
    /// get the merge-by-`Code` behaviour and raise the events.
    /// </summary>
    public class DorveroCategoryGroupCollection : List<DorveroCategoryItem>
    {
        public event EventHandler<DorveroCategoryItemEventArgs> DorveroCategoryItemAdded;
        protected virtual void OnDorveroCategoryItemAdded(DorveroCategoryItem item)
        {
            DorveroCategoryItemAdded?.Invoke(this, new DorveroCategoryItemEventArgs(item));
        }


        public event EventHandler<DorveroCategoryItemEventArgs> DorveroCategoryItemUpdated;
        protected virtual void OnDorveroCategoryItemUpdated(DorveroCategoryItem item)
        {
            DorveroCategoryItemUpdated?.Invoke(this, new DorveroCategoryItemEventArgs(item));
        }

        /// <summary>
        /// When the `Code` is already present, the stored item takes on all the incoming values.
        /// The update event then carries the incoming item, not the stored one, and the list length
        /// is unchanged.
        /// </summary>
        public new void Add(DorveroCategoryItem item)
        {
            var mt = Find(x => x.Code.Equals(item.Code));
            if (mt != null)
            {
                mt.Update(item);
                OnDorveroCategoryItemUpdated(item);
            }
            else
            {
                base.Add(item);
                OnDorveroCategoryItemAdded(item);
            }
        }
    }

    public class DorveroCategoryItem
    {
        /// <summary>
        /// The text is split on character 4 and the pieces are read in order as code, title, colour
        /// and description. Missing pieces stay null, and pieces past the fourth are ignored. For
        /// example, "A1", char 4, "Urgent" gives code "A1", title "Urgent", and a null colour and
        /// description. Items built this way always start checked.
        /// </summary>
        public DorveroCategoryItem(int catId, string value)
        {
            _categotyId = catId;
            _checked = true;
            string[] vals = value.Split(Convert.ToChar(4));
            for (int i = 0; i < vals.Count(); i++)
                switch (i)
                {
                    case 0:
                        _code = vals[i];
                        break;
                    case 1:
                        _title = vals[i];
                        break;
                    case 2:
                        _colorCode = new Color(vals[i]);
                        break;
                    case 3:
                        _description = vals[i];
                        break;
                }
        }

        public DorveroCategoryItem(int catId, string code, string title)
        {
            _categotyId = catId;
            _code = code;
            _title = title;
            _colorCode = null;
            _description = string.Empty;
            _checked = true;
        }

        public DorveroCategoryItem(int catId, string code, string title, Color colorCode, string description)
        {
            _categotyId = catId;
            _code = code;
            _title = title;
            _colorCode = colorCode;
            _description = description;
            _checked = true;
        }

        public DorveroCategoryItem(DorveroCategoryItem dorveroCategoryItem)
        {
            _code = dorveroCategoryItem.Code;
            _title = dorveroCategoryItem.Title;
            _colorCode = dorveroCategoryItem.ColorCode;
            _description = dorveroCategoryItem.Description;
            _checked = dorveroCategoryItem.Checked;
            _categotyId = dorveroCategoryItem.CategotyId;
        }

        /// <summary>
        /// Equality looks only at `Code`, matching `GetHashCode`, so two items with the same code
        /// but different titles count as equal in `Distinct`, hash sets and dictionaries.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (((DorveroCategoryItem)obj).Code == Code)
                return true;

            return false;
        }

        public override int GetHashCode()
        {
            return Code.GetHashCode();
        }

        private int _categotyId;
        public int CategotyId { get { return _categotyId; } }

        private string _code;
        public string Code { get { return _code; } }

        private string _title;
        public string Title { get { return _title; } }

        private Color _colorCode;
        public Color ColorCode { get { return _colorCode; } }

        private string _description;
        public string Description { get { return _description; } }

        private bool _checked;
        public bool Checked { get { return _checked; } }

        /// <summary>
        /// `Code` is copied as well, so updating with an item whose code differs changes this
        /// item's identity for `Equals` and any hash-based lookup.
        /// </summary>
        public void Update(DorveroCategoryItem categoryItem)
        {
            _categotyId = categoryItem.CategotyId;
            _code = categoryItem.Code;
            _title = categoryItem.Title;
            _colorCode = categoryItem.ColorCode;
            _description = categoryItem.Description;
            _checked = categoryItem.Checked;
        }
    }

    public class DorveroCategoryItemEventArgs
    {
        public DorveroCategoryItem Item { get; private set; }

        /// <summary>
        /// Event arguments passed when a category item is added or updated.
        /// </summary>
        /// <param name="item">Gets the Item.</param>
        public DorveroCategoryItemEventArgs(DorveroCategoryItem item)
        {
            Item = item;
        }
    }
}
