/*
 * Holds a numbered text entry whose id is parsed from a string and shifted down by 8000 when it
 * reaches 8000, so 8012 is stored as 12.
 */
using Dorvero.Core.Constants;

namespace Dorvero.Core.MivaTra.DorveroParameter.Library
{
    public class pLanguage
    {
        public int _id;

        public string _text;

        public pLanguage(string id, string text)
        {
            _id = Functions.GetIntValue(id, 0);
            if (_id >= 8000)
            {
                _id -= 8000;
            }
            _text = text;
        }

        public int Id
        {
            get { return _id; }
        }

        public string Text
        {
            get { return _text; }
        }
    }
}
