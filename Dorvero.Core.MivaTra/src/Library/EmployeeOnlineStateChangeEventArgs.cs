/*
 * Carries the employee whose online status or address was refreshed.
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
