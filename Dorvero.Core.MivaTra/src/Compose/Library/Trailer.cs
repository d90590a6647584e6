/*
 * Holds the keyword and value of one trailer entry.
 */
using System;

namespace Dorvero.Core.MivaTra.Compose.Library {

    public class Trailer {

        private string _keyWord;
        private string _value;

        public Trailer(string keyWord, string value) {
            _keyWord = keyWord;
            _value = value;
        }

        /// <summary>
        /// Slash, keyword padded right to four characters, equals, value and character 0; e.g. "ID"
        /// and "7" give "/ID  =7" plus character 0.
        /// </summary>
        public string Item {
            get {
                return $"/{KeyWord,-4}={Value}{Convert.ToChar(0)}";
            }
        }

        public string KeyWord => _keyWord;
        
        public string Value => _value;

    }

}
