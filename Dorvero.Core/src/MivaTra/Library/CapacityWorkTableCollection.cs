/*
 * Caches work-time spans per capacity code. The first Get for a code fetches its maintenance data
 * from LogicMivaTra, stores a new CapacityWorkTable and returns its spans, so later calls for the
 * same code are served from the list.
 */
using Dorvero.Core.MivaTra.Calendar.Library;
using Dorvero.Core.MivaTra.DorveroParameter;
using System;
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

        public LogicMivaTra LogicMivaTra => _logicMivaTra;

        internal WorkTimeSpan[] Get(string capacity)
        {
            // The match is exact, with no case folding or trimming.
            CapacityWorkTable workingHours = Find(x => x.Capacity.Equals(capacity));

            if (workingHours == null)
            {
                Add(new CapacityWorkTable(capacity,LogicMivaTra.GetCapacityMaintenanceByCode(capacity)));

                // Last() is the table that was just added.
                return this.Last().WorkTimeSpan;
            }

            return workingHours.WorkTimeSpan;
        }
    }
}
