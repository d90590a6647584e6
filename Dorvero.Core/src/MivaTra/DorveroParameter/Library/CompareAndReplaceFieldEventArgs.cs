/*
 * Immutable event data carrying a string value and a replace flag, both fixed at construction.
 */
namespace Dorvero.Core.MivaTra.DorveroParameter.Library
{
    public class CompareAndReplaceFieldEventArgs
    {
        private string _value;
        private bool _replace;

        public CompareAndReplaceFieldEventArgs(string value, bool replace)
        {
            _value = value;
            _replace = replace;
        }

        public string Value => _value;
        public bool Replace => _replace;
    }
}
