/*
 * Caches work time spans per capacity code, fetching them from the server on the first request for
 * each code.
 */
using Dorvero.Core.MivaTra.Calendar.Library;
using System.Collections.Generic;
using System.Linq;

namespace Dorvero.Core.MivaTra.Library
{
    public class CapacityWorkTableCollection : List<CapacityWorkTable>
    {
        private LogicMivaTra _logicMivaTra;
        public CapacityWorkTableCollection(LogicMivaTra logicMivaTra)
        {
            _logicMivaTra = logicMivaTra;
        }
        public LogicMivaTra LogicMivaTra { get => _logicMivaTra; }

        internal WorkTimeSpan[] Get(string capacity)
        {
            // Exact, case-sensitive match on the capacity code.
            var capacityWork = Find(x => x.Capacity.Equals(capacity));
            if (capacityWork == null)
            {
                Add(new CapacityWorkTable(
                                    capacity,
                                    this.LogicMivaTra.GetCapacityMaintenanceByCode(capacity))
                                    );
                // The entry just appended is the last one, so its spans are returned; later calls
                // for the same code hit the cache instead of the server.
                return this.Last().WorkTimeSpan;
            }
            else
                return capacityWork.WorkTimeSpan;
        }
    }
}
