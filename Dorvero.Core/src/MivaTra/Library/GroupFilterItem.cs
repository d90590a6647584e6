/*
 * An immutable triple of key, title and filter strings, set once through the constructor and
 * exposed through read-only properties; none of the values is checked or changed.
 */
namespace Dorvero.Core.MivaTra.Library
{
    public class GroupFilterItem
    {
        private string _key;
        private string _title;
        private string _filter;

        public GroupFilterItem(string key, string title, string filter)
        {
            _key = key;
            _title = title;
            _filter = filter;
        }

        public string Key
        {
            get
            {
                return _key;
            }
        }

        public string Title
        {
            get
            {
                return _title;
            }
        }

        public string Filter
        {
            get
            {
                return _filter;
            }
        }
    }
}
