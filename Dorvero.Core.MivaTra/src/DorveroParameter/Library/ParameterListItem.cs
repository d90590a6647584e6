using Dorvero.Core.Constants;
using System;
using System.Linq;

namespace Dorvero.Core.MivaTra.DorveroParameter.Library
{
    public class ParameterListItem
    {
        private ParameterListItemCollection _owner;
        private string[] _felts;

        /// <summary>
        /// Splits a tab-separated line into fields and converts each one with ConvertDorveroString,
        /// so every accessor sees converted text. A null line throws before any field is stored.
        /// </summary>
        public ParameterListItem(ParameterListItemCollection owner, string p)
        {
            _owner = owner ?? throw new ArgumentNullException("ParameterListItemCollection");
            _felts = p.Split('\t');
            for (int i = 0; i < _felts.Length; i++)
            {
                _felts[i] = Functions.ConvertDorveroString(_felts[i]);
            }
        }

        public ParameterListItemCollection Owner => _owner;

        public string[] Felts => _felts;

        /// <summary>
        /// Key and Value need at least two fields. The owning collection only adds lines whose
        /// first tab comes after position 0, so Value always exists there.
        /// </summary>
        public string Key => _felts[0].TrimEnd();

        public string Value => _felts[1].TrimEnd();

        public string InfoValue
        {
            get
            {
                if (_felts.Length > 2)
                    return _felts[2].TrimEnd();
                return string.Empty;
            }
        }
        /// <summary>
        /// This is the second-to-last field, not the last one. With a single field the index is -1
        /// and the access throws.
        /// </summary>
        public string Last => _felts[_felts.Count() - 2].TrimEnd();
        public string Ex
        {
            get
            {
                if (_felts.Length > 3)
                    return _felts[3].TrimEnd();
                return string.Empty;
            }
        }
        /// <summary>
        /// The guard rejects ids at or above FieldCount, which is the shortest row's length, so no
        /// row is read past its own fields. A negative id also returns empty text.
        /// </summary>
        public string GetFieldValue(int id)
        {
            if (id < 0 || Owner.FieldCount <= id)
                return string.Empty;
            return _felts[id].TrimEnd();
        }
        /// <summary>
        /// An empty or null search matches every item. Otherwise the match is a case-insensitive
        /// substring test against any field.
        /// </summary>
        public bool IsValid(string seatch)
        {
            if (String.IsNullOrEmpty(seatch))
                return true;
            for (int i = 0; i < Felts.Length; i++)
            {
                if (Felts[i].ToLower().IndexOf(seatch.ToLower()) > -1)
                    return true;
            }
            return false;
        }
    }
}
