/*
 * Carries the employee whose active, visible or checked state changed.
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
