/*
 * Pairs a capacity string with an array of work time spans, keeping the array reference as passed,
 * so later changes to it show through.
 */
using Dorvero.Core.MivaTra.Library;

namespace Dorvero.Core.MivaTra.Calendar.Library {
    public class CapacityWorkTable {

        private string _capacity;
        private WorkTimeSpan[] _workTimeSpan;

        public CapacityWorkTable(string capacity, WorkTimeSpan[] workTimeSpan){
            _capacity = capacity;
            _workTimeSpan = workTimeSpan;
        }

        public string Capacity => _capacity;
        
        public WorkTimeSpan[] WorkTimeSpan => _workTimeSpan;

    }

}
