/*
 * Stand-in for Outlook's folders, item collections, categories and user properties
 * (Microsoft.Office.Interop.Outlook): part of the in-memory Outlook. A folder is a directory of the
 * store; Items.Restrict understands filters of the form "[Prop] op 'value' AND ...", and with
 * IncludeRecurrences it lists each occurrence of a recurring appointment instead of the series.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace Microsoft.Office.Interop.Outlook
{
    public interface MAPIFolder
    {
        string Name { get; }
        string EntryID { get; }
        Items Items { get; }
    }

    public class Folder : MAPIFolder
    {
        internal readonly List<object> Contents = new List<object>();

        internal Folder(NameSpace session, string name, OlDefaultFolders kind, string storeFolder)
        {
            Session = session;
            Name = name;
            Kind = kind;
            FolderPath = Path.Combine(storeFolder, name);
            Directory.CreateDirectory(FolderPath);
            foreach (string file in Directory.GetFiles(FolderPath, kind == OlDefaultFolders.olFolderCalendar ? "*.txt" : "*.eml").OrderBy(f => f))
                Contents.Add(kind == OlDefaultFolders.olFolderCalendar ? (object)AppointmentItem.Load(this, file) : MailItem.Load(this, file));
        }

        internal NameSpace Session { get; }
        internal OlDefaultFolders Kind { get; }
        internal string FolderPath { get; }
        public string Name { get; }
        public string EntryID => "FOLDER-" + Name.ToUpperInvariant();
        public Items Items => new Items(this, Contents);

        internal object NewItem() => Kind == OlDefaultFolders.olFolderCalendar ? (object)new AppointmentItem(this) : new MailItem(this);

        internal string FileOf(string entryId) => Path.Combine(FolderPath, entryId + (Kind == OlDefaultFolders.olFolderCalendar ? ".txt" : ".eml"));

        internal void Keep(object item)
        {
            if (!Contents.Contains(item))
                Contents.Add(item);
        }

        internal void Drop(object item, string entryId)
        {
            Contents.Remove(item);
            if (entryId != null)
                File.Delete(FileOf(entryId));
        }

        internal static string NewEntryId() => Guid.NewGuid().ToString("N").ToUpperInvariant();
    }

    public interface _Items : IEnumerable
    {
        int Count { get; }
        bool IncludeRecurrences { get; set; }
        void Sort(string Property, object Descending);
        Items Restrict(string Filter);
        object Add(object Type);
    }

    public class Items : _Items
    {
        private readonly Folder folder;
        private List<object> list;
        private string sortProperty;
        private bool sortDescending;

        internal Items(Folder folder, IEnumerable<object> items)
        {
            this.folder = folder;
            list = items.ToList();
        }

        public int Count => list.Count;
        public bool IncludeRecurrences { get; set; }
        public IEnumerator GetEnumerator() => list.GetEnumerator();

        public void Sort(string Property, object Descending)
        {
            sortProperty = Property.Trim('[', ']');
            sortDescending = Descending is bool descending && descending;
            list = Sorted(list);
        }

        public Items Restrict(string Filter)
        {
            // Only conditions in the "[Prop] op 'value'" form are read, and every one must hold,
            // so an OR between them acts like AND and any other part of the filter is ignored;
            // Outlook evaluates OR and NOT and understands more filter forms.
            List<Match> conditions = Regex.Matches(Filter, @"\[(\w+)\]\s*(>=|<=|<>|=|>|<)\s*'([^']*)'").Cast<Match>().ToList();
            IEnumerable<object> source = list;
            // Occurrences are expanded here whether or not the items were sorted by Start first,
            // whereas Outlook needs that sort before Restrict for IncludeRecurrences to take
            // effect.
            if (IncludeRecurrences)
            {
                // The series are listed up to the filter's earliest upper bound, else to their own end.
                DateTime? until = conditions.Where(c => c.Groups[2].Value.StartsWith("<") && c.Groups[2].Value != "<>")
                    .Select(c => (DateTime?)DateTime.Parse(c.Groups[3].Value, CultureInfo.CurrentCulture)).Min();
                source = list.SelectMany(o => o is AppointmentItem a && a.IsRecurring ? a.Pattern.Occurrences(until) : (IEnumerable<object>)new[] { o });
            }
            return new Items(folder, Sorted(source.Where(o => conditions.All(c => Matches(o, c)))))
            {
                sortProperty = sortProperty, sortDescending = sortDescending, IncludeRecurrences = IncludeRecurrences
            };
        }

        /// <summary>
        /// The Type argument is ignored and the folder's own kind of item is always made, unlike
        /// Outlook, which creates an item of the type given.
        /// </summary>
        public object Add(object Type) => folder.NewItem();

        private List<object> Sorted(IEnumerable<object> items)
        {
            if (sortProperty == null)
                return items.ToList();
            Func<object, object> key = o => o.GetType().GetProperty(sortProperty)?.GetValue(o);
            return (sortDescending ? items.OrderByDescending(key) : items.OrderBy(key)).ToList();
        }

        private static bool Matches(object item, Match condition)
        {
            object value = item.GetType().GetProperty(condition.Groups[1].Value)?.GetValue(item);
            if (value == null)
                return false;
            string text = condition.Groups[3].Value;
            int compare = value is DateTime date
                ? date.CompareTo(DateTime.Parse(text, CultureInfo.CurrentCulture))
                : string.Compare(Convert.ToString(value, CultureInfo.CurrentCulture), text, StringComparison.OrdinalIgnoreCase);
            switch (condition.Groups[2].Value)
            {
                case ">=": return compare >= 0;
                case "<=": return compare <= 0;
                case ">": return compare > 0;
                case "<": return compare < 0;
                case "<>": return compare != 0;
                default: return compare == 0;
            }
        }
    }

    public class Category
    {
        private readonly Categories owner;
        private OlCategoryColor color;

        internal Category(Categories owner, string name, OlCategoryColor color)
        {
            this.owner = owner;
            Name = name;
            this.color = color;
        }

        public string Name { get; }

        public OlCategoryColor Color
        {
            get { return color; }
            set { color = value; owner.Save(); }
        }
    }

    /// <summary>The master category list of the store, kept in categories.txt as "name TAB colour" lines.</summary>
    public class Categories : IEnumerable
    {
        private readonly List<Category> list = new List<Category>();
        private readonly string file;

        internal Categories(string file)
        {
            this.file = file;
            if (File.Exists(file))
            {
                foreach (string[] line in File.ReadAllLines(file).Select(l => l.Split('\t')).Where(l => l.Length == 2))
                    list.Add(new Category(this, line[0], (OlCategoryColor)Enum.Parse(typeof(OlCategoryColor), line[1])));
            }
        }

        public int Count => list.Count;

        /// <summary>A 1-based index or a name; an unknown name gives null.</summary>
        public Category this[object Index] =>
            Index is string name ? list.Find(c => string.Equals(c.Name, name, StringComparison.OrdinalIgnoreCase)) : list[Convert.ToInt32(Index) - 1];

        public Category Add(string Name, object Color, object ShortcutKey)
        {
            Category category = new Category(this, Name, Color is OlCategoryColor color ? color : OlCategoryColor.olCategoryColorNone);
            list.Add(category);
            Save();
            return category;
        }

        public void Remove(object Index)
        {
            list.Remove(this[Index]);
            Save();
        }

        public IEnumerator GetEnumerator() => list.GetEnumerator();

        internal void Save() => File.WriteAllLines(file, list.Select(c => c.Name + "\t" + c.Color));
    }

    internal class UserProperty : ItemProperty
    {
        internal UserProperty(string name, OlUserPropertyType type)
        {
            Name = name;
            Type = type;
            Value = type == OlUserPropertyType.olYesNo ? (object)false : string.Empty;
        }

        internal string Name { get; }
        internal OlUserPropertyType Type { get; }
        public dynamic Value { get; set; }
    }

    /// <summary>An item's user properties; stored as "type:value" text under their names.</summary>
    internal class UserProperties : ItemProperties
    {
        private readonly List<UserProperty> list = new List<UserProperty>();

        /// <summary>
        /// A number counts from 0 here, whereas Outlook's UserProperties, like its other
        /// collections, counts from 1.
        /// </summary>
        public ItemProperty this[object Index] =>
            Index is string name ? list.Find(p => string.Equals(p.Name, name, StringComparison.OrdinalIgnoreCase)) : list[Convert.ToInt32(Index)];

        public ItemProperty Add(string Name, OlUserPropertyType Type, object AddToFolderFields, object DisplayFormat)
        {
            UserProperty property = (UserProperty)this[Name];
            if (property == null)
                list.Add(property = new UserProperty(Name, Type));
            return property;
        }

        public IEnumerator GetEnumerator() => list.GetEnumerator();

        internal IEnumerable<KeyValuePair<string, string>> Export() =>
            list.Select(p => new KeyValuePair<string, string>(p.Name, p.Type + ":" + Convert.ToString((object)p.Value, CultureInfo.InvariantCulture)));

        internal void Import(string name, string text)
        {
            int colon = text.IndexOf(':');
            OlUserPropertyType type = (OlUserPropertyType)Enum.Parse(typeof(OlUserPropertyType), text.Substring(0, colon));
            string value = text.Substring(colon + 1);
            Add(name, type, null, null).Value = type == OlUserPropertyType.olYesNo ? (object)bool.Parse(value) : value;
        }
    }
}
