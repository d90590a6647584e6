/*
 * Collects the tab-separated rows of a parameter list, each wrapped as a ParameterListItem that
 * points back to this collection. Lines without a usable tab become the list's description
 * instead. The collection also reports the shortest row width and whether any row carries an info
 * value or an extra value.
 */
using Dorvero.Core.Constants;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Dorvero.Core.MivaTra.DorveroParameter.Library
{
    public class ParameterListItemCollection : List<ParameterListItem>
    {
        private LogicDorveroParameter _owner;
        public ParameterListItemCollection(LogicDorveroParameter owner)
        {
            _owner = owner ?? throw new ArgumentNullException("LogicDorveroParameter");
            Description = string.Empty;
        }

        public LogicDorveroParameter Owner => _owner;

        public string Description { get; private set; }

        /// <summary>
        /// Returns the field count of the shortest row. For example, rows with 4, 3 and 5 fields
        /// give 3. An empty collection throws from First.
        /// </summary>
        public int FieldCount
        {
            get
            {
                var items = this.OrderBy(x => x.Felts.Length).Distinct().ToList();
                return items.First().Felts.Length;
            }
        }
        public bool IsInfoValue
        {
            get
            {
                return FindAll(x => !string.IsNullOrEmpty(x.InfoValue)).Count > 0;
            }
        }
        public bool IsExValue
        {
            get
            {
                return FindAll(x => !string.IsNullOrEmpty(x.Ex)).Count > 0;
            }
        }

        /// <summary>
        /// A line with no tab, or with a tab as its first character, replaces Description, so only
        /// the last such line is kept. Any other line becomes a new item.
        /// </summary>
        public new void Add(string line)
        {
            if (line.IndexOf('\t') <= 0)
            {
                Description = Functions.ConvertDorveroString(line);
                return;
            }
            base.Add(new ParameterListItem(this, line));
        }
    }
}
