/*
 * Pairs a LogicMivaTra with a menu for the group-structure view. Items and Title are read anew
 * from the current MivaTra parameter on each access.
 */
using Dorvero.Core.MivaTra.GroupStructure.Library;
using Dorvero.Core.MivaTra.Library;

namespace Dorvero.Core.MivaTra.GroupStructure
{
    public class LogicGroupStructure
    {

        private LogicMivaTra _mivaTra;
        private MenuCollection _menu;
        public LogicGroupStructure(LogicMivaTra mivaTra, MenuCollection menu)
        {
            this._mivaTra = mivaTra;
            this._menu = menu;
        }
        public LogicMivaTra MivaTra => _mivaTra;

        public GroupStructureCollection Items => MivaTra.Parameter.GroupStructureItems;

        public MenuCollection Menu => _menu;

        /// <summary>
        /// Uses the active unit's field at index 2, or an empty string when its value is null.
        /// </summary>
        public string Title => this.MivaTra.Parameter.AktivUnit.Fields[2].Value ?? "";

    }
}
