/*
 * Holds one language text entry with an id taken from its numeric string.
 */
using Dorvero.Core.Constants;

/// <summary>
/// 8000 to 8999 Used by the Language code functions
/// </summary>
namespace Dorvero.Core.MivaTra.DorveroParameter.Library
{
    public class pLanguage
    {
        public int _id;
        public string _text;
        public pLanguage(string id, string text)
        {
            _id = Functions.GetIntValue(id, 0);
            // Ids of 8000 and above are shifted down, so 8012 becomes 12 while 45 stays 45.
            if (_id >= 8000)
                _id = _id - 8000;
            _text = text;
        }

        public int Id { get { return _id; } }
        public string Text { get { return _text; } }
    }
}
