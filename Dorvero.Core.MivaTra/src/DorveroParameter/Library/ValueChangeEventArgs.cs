/*
 * Carries a changed string value; the setter is private, so only the constructor sets it.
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
