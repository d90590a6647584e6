/*
 * Carries a string Value, set once at construction, to event handlers.
 */
namespace Dorvero.Core.MivaTra.DorveroParameter.Library
{
    public class ValueChangeEventArgs
    {
        public string Value { get; private set; }

        public ValueChangeEventArgs(string value)
        {
            Value = value;
        }
    }
}
