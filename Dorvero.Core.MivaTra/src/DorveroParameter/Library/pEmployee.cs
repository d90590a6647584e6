/*
 * Keeps one tab-separated employee line and re-splits it each time a field is read. The first
 * field is the initials and the second the name.
 */
using System.Linq;

namespace Dorvero.Core.MivaTra.DorveroParameter.Library
{
    public class pEmployee
    {
        private string Item { get; set; }
        public pEmployee(string item)
        {
            Item = item;
        }

        private string[] Items
        {
            get
            {
                return Item.Split('\t');
            }
        }

        public string Initials { get { return Items.First(); } }
        /// <summary>
        /// A line with no tab has no second field, so reading Name throws.
        /// </summary>
        public string Name { get { return Items[1]; } }
    }
}
