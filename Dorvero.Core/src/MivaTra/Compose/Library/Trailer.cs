/*
 * Pairs a keyword with a value and formats them as one NUL-terminated item.
 */
using System;

namespace Dorvero.Core.MivaTra.Compose.Library
{
    public class Trailer
    {
        #region Constructor
        public Trailer(string keyWord, string value)
        {
            this._keyWord = keyWord;
            this._value = value;

        }
        #endregion Constructor

        #region Property
        private string _keyWord;
        private string _value;
        public string Item
        {
            get
            {
                // The keyword is padded on the right to four characters, so keyword "AB" with
                // value "12" gives "/AB  =12" followed by a NUL; a longer keyword is not cut.
                return string.Format("/{0,-4}={1}", this.KeyWord, this.Value) +
                    Convert.ToChar(0);
            }
        }

        public string KeyWord
        {
            get
            {
                return this._keyWord;
            }
        }

        public string Value
        {
            get
            {
                return this._value;
            }
        }
        #endregion Property

        #region Public Method
        #endregion Public Method
    }
}
