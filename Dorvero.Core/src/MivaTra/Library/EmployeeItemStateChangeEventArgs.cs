/*
 * Event data carrying the Employee whose state changed; it does not derive from EventArgs.
 */
namespace Dorvero.Core.MivaTra.Library
{
    public class EmployeeItemStateChangeEventArgs
    {
        public Employee Item { get; private set; }

        public EmployeeItemStateChangeEventArgs(Employee item)
        {
            Item = item;
        }
    }
}
