using System;
using System.Collections.Generic;
using System.Linq;

namespace Dorvero.Core.MivaTra.DorveroParameter.Library
{
    public class ButtonCollection : List<ParameterButton>
    {
        private ParameterUint _uint;

        public ButtonCollection(ParameterUint @uint)
        {
            _uint = @uint;
        }

        public ParameterUint Uint => _uint;

        public bool RefreshEnabled => Find(x => x.Action.Equals("Refresh"))==null?false:true;

        public List<ParameterButton> Items
        {
            get { return this.OrderBy(x => x.DisplayIndex).ToList(); }
        }

        /// <summary>
        ///     Gibt alle aktiven Buttons zurück
        /// </summary>
        public List<ParameterButton> AktivItems
        {
            get
            {
                var aktiveItems = Items.FindAll(x => x.Enable);
                return aktiveItems;
            }
        }

        public bool Updateable => Find(x => x.Action.Equals("Enter") || x.Action.Equals("F6")) == null ? false : true;

        /// <summary>
        ///     Gibt einen <see cref="ParameterButton">Button</see> aus dieser Collection mit dem passendem Action  = <see langword="Code" /> und den
        ///     <see langword="True" /> zeigt das der Button aktiviert ist
        /// </summary>
        /// <param name="code">Ein CyranexMessage gerechter Code zwischen 2 und 256</param>
        /// <returns></returns>
        public ParameterButton GetButtonByCode(string code)
        {
            return Find(x => x.Action.Equals(code) && x.Enable.Equals(true));
        }

        /// <summary>
        /// überträgt einen <see cref="ParameterButton"/> zur <see cref="ButtonCollection"/>
        /// </summary>
        /// <param name="item"></param>
        public new void Add(ParameterButton item)
        {
            base.Add(item);
        }

        /// <summary>
        ///     Fügt einen Bereich ein
        /// </summary>
        /// <param name="collection"></param>
        public void AddRange(ButtonCollection collection)
        {
            foreach (var variable in this)
            {
                variable.Reset();
            }
            for (var index = 0; index < collection.Count; index++)
            {
                collection[index].SetDisplayIndex(index);
                collection[index].SetVisible(true);
                Add(collection[index]);
            }
        }

        /// <summary>
        /// Methode welche einen <see cref="ParameterButton"/> mit dem passenden <see cref="ParameterButton.Action"/> zurückgibt 
        /// </summary>
        /// <param name="action"></param>
        /// <returns></returns>
        public ParameterButton GetByAction(string action)
        {
            return Find(x => x.Action == action);
        }

        /// <summary>
        ///     Gibt den nächsten ParameterButton in der <see cref="AktivItems">Items-Liste</see> zurück
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public ParameterButton GetNext(ParameterButton item)
        {
            if (item == AktivItems.Last()) return null;
            var s = AktivItems.IndexOf(item);
            return AktivItems[s + 1];
        }

        /// <summary>
        ///     Gibt den Vorhergehenden ParameterButton in der <see cref="AktivItems">aktive Items-Liste</see> zurück
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public ParameterButton GetPrev(ParameterButton item)
        {
            if (item == AktivItems.First()) return null;
            var s = AktivItems.IndexOf(item);
            return AktivItems[s - 1];
        }
    }
}
