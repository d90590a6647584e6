/*
 * Event data carrying an Employee for online-state changes; it does not derive from EventArgs.
 */
namespace Dorvero.Core.MivaTra.Library
{
    public class EmployeeOnlineStateChangeEventArgs
    {
        public Employee Item { get; private set; }

        public EmployeeOnlineStateChangeEventArgs(Employee item)
        {
            Item = item;
        }
    }
}
