/*
 * A plain list of group filters. Each filter is a key, a title and a filter string, set once in
 * the constructor and exposed through read-only properties.
 */
using System.Collections.Generic;

namespace Dorvero.Core.MivaTra.Library
{
    public class GroupFilterCollection : List<GroupFilterItem>
    {
        public GroupFilterCollection() { }
    }

    public class GroupFilterItem
    {
        private string _key;
        public GroupFilterItem(string key, string title, string filter)
        {
            _key = key;
            _title = title;
            _filter = filter;
        }
        public string Key { get => _key; }
        private string _title;
        public string Title { get => _title; }
        private string _filter;
        public string Filter { get => _filter; }
    }
}
