/*
 * Holds the ParameterButton entries of one ParameterUint and answers lookups by action string.
 * Items sorts the buttons by DisplayIndex, and AktivItems narrows that sorted list to enabled
 * buttons. GetNext and GetPrev walk that enabled ordering, so navigation follows display order
 * rather than insertion order. AddRange resets the buttons already held and then appends the
 * incoming ones with fresh display indices.
 */
using System.Collections.Generic;
using System.Linq;

namespace Dorvero.Core.MivaTra.DorveroParameter.Library
{
    /// <summary>
    /// BUttonCollection
    /// </summary>
    public class ButtonCollection : List<ParameterButton>
    {
        private ParameterUint _uint;

        /// <summary>
        /// Default Constructor
        /// </summary>
        public ButtonCollection(ParameterUint @uint)
        {
            _uint = @uint;
        }

        /// <summary>
        /// Uint
        /// </summary>
        public ParameterUint Uint => _uint;
        /// <summary>
        /// Refresh
        /// </summary>
        public bool RefreshEnabled => (this.Find(x => x.Action.Equals("Refresh"))) == null ? false : true;

        /// <summary>
        /// Items
        /// </summary>
        public List<ParameterButton> Items => this.OrderBy(x => x.DisplayIndex).ToList();
        /// <summary>
        /// Items
        /// </summary>
        public List<ParameterButton> AktivItems => this.Items.FindAll(x => x.Enable);

        /// <summary>
        /// F6 or Enter
        /// </summary>
        public bool Updateable => (this.Find(x => (x.Action.Equals("Enter") || x.Action.Equals("F6")))) == null ? false : true;

        /// <summary>
        /// Return the Button
        /// </summary>
        public ParameterButton GetButtonByCode(string code)
        {
            // Unlike GetByAction, disabled buttons are ignored here; null is returned when no
            // enabled button has this action.
            return this.Find(x => x.Action.Equals(code) && x.Enable.Equals(true));
        }

        /// <summary>
        /// Add
        /// </summary>
        /// <param name="item"></param>
        public new void Add(ParameterButton item)
        {
            base.Add(item);
        }

        /// <summary>
        /// Replace
        /// </summary>
        public void AddRange(ButtonCollection collection)
        {
            // Existing buttons are reset but not removed, so afterwards the list holds the reset
            // entries followed by the appended ones.
            foreach (ParameterButton i in this)
            {
                i.Reset();
            }

            for (int j = 0; j < collection.Count; j++)
            {
                // Each incoming button takes its position in the source collection as its display
                // index, so the third gets 2, and it is made visible before being added.
                collection[j].SetDisplayIndex(j);
                collection[j].SetVisible(true);
                Add(collection[j]);
            }

        }

        /// <summary>
        /// GetByStr
        /// </summary>
        /// <param name="action"></param>
        /// <returns></returns>
        public ParameterButton GetByAction(string action)
        {
            return this.Find(x => x.Action == action);
        }

        /// <summary>
        /// GetNextBlock
        /// </summary>
        public ParameterButton GetNext(ParameterButton item)
        {
            // Checking against the last enabled button first keeps i + 1 in range. An empty
            // enabled list makes Last() throw InvalidOperationException. A button that is not
            // enabled gives index -1, so the first enabled button is returned.
            if (item == this.AktivItems.Last()) return null;

            int i = AktivItems.IndexOf(item);
            return AktivItems[i + 1];
        }


        /// <summary>
        /// GetPrev
        /// </summary>
        public ParameterButton GetPrev(ParameterButton item)
        {
            // Mirrors GetNext and returns null for the first enabled button. A button outside the
            // enabled list gives index -1, so the indexer receives -2 and throws
            // ArgumentOutOfRangeException.
            if (item == this.AktivItems.First()) return null;

            int i = AktivItems.IndexOf(item);
            return AktivItems[i - 1];
        }
    }
}
