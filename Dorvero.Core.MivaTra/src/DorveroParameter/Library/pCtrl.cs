/*
 * Holds a four-part control key (table, group, class and sec), parsed from comma-separated text or
 * from an array, and formats it for output.
 */
using System.Linq;
namespace Dorvero.Core.MivaTra.DorveroParameter.Library
{
    public class pCtrl
    {
        public string Table { get; private set; }
        public string Group { get; private set; }
        public string Class { get; private set; }
        public string Sec { get; private set; }
        public string Value
        {
            get
            {
                // For example, "A,B,C,D" gives "K(A,B,C,D)". Parts that were never set format as
                // empty text.
                return string.Format("K({0},{1},{2},{3})", Table, Group, Class, Sec);
            }
        }

        public pCtrl(string line)
        {
            var s = line.Split(',');
            AddItems(s);
        }
        /// <summary>
        /// Returns empty text only when all four parts are null or empty. "A,B" gives "A,B,,".
        /// </summary>
        public string ToString()
        {
            if (string.IsNullOrEmpty(Table) && string.IsNullOrEmpty(Group) && string.IsNullOrEmpty(Class) && string.IsNullOrEmpty(Sec))
                return string.Empty;
            return string.Format("{0},{1},{2},{3}", Table, Group, Class, Sec);
        }
        public pCtrl(string[] values)
        {
            AddItems(values);
        }

        /// <summary>
        /// Assigns by position. Values after the fourth are ignored.
        /// </summary>
        private void AddItems(string[] values)
        {
            for (int i = 0; i < values.Count(); i++)
            {
                switch (i)
                {
                    case 0:
                        this.Table = values[i];
                        break;
                    case 1:
                        this.Group = values[i];
                        break;
                    case 2:
                        this.Class = values[i];
                        break;
                    case 3:
                        this.Sec = values[i];
                        break;
                }
            }
        }
    }
}
