/*
 * Read-only view of a group structure that pairs a LogicMivaTra with a menu. On each access it
 * takes its items from the MivaTra parameter's GroupStructureItems and its title from the third
 * field of the active unit, giving an empty string when that value is null.
 */
using System;
using Dorvero.Core.MivaTra.Library;

namespace Dorvero.Core.MivaTra.GroupStructure
{
    public class LogicGroupStructure
    {
        private LogicMivaTra _mivaTra = null;
        private MenuCollection _menu;

        public LogicGroupStructure(LogicMivaTra mivaTra, MenuCollection menu)
        {
            _mivaTra = mivaTra;
            _menu = menu;
        }

        public LogicMivaTra MivaTra
        {
            get => _mivaTra;
        }

        public Library.GroupStructureCollection Items
        {
            get => this.MivaTra.Parameter.GroupStructureItems;
        }

        public MenuCollection Menu
        {
            get => _menu;
        }

        public String Title
        {
            get => this.MivaTra.Parameter.AktivUnit.Fields[2].Value ?? "";
        }
    }
}
