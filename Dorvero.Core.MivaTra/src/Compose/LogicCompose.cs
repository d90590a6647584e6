/*
 * Builds one outgoing request, both as text and as bytes, from a Header plus optional control
 * keys, trailers, fields, sender and help data. Line assembles NUL-separated segments in a fixed
 * order, and ByteArray encodes that line and appends the session cookie. The cookie is read from
 * the CommunicationLogic singleton when the object is created. SetCookie can replace it before
 * ByteArray is read.
 */
using System;
using System.Collections.Generic;
using Dorvero.Core.MivaTra.Compose.Library; using Dorvero.Core.Communication; using Dorvero.Core.Constants;  

namespace Dorvero.Core.MivaTra.Compose
{
    public class LogicCompose
    {
        /// <summary>
        /// Read once at construction; SetCookie replaces it for this instance only.
        /// </summary>
        private byte[] _cookie = CommunicationLogic.GetInstance().CookieColliection.Cookie;
        public List<Trailer> SubfixBody = new List<Trailer>();
        public List<Trailer> PrefixBody = new List<Trailer>();
        public List<Field> Field = new List<Field>();
        public List<Ctrl> Ctrl = new List<Ctrl>();        
        public Header Header { get; set; }
        public Help Help { get; set; } = null;
        public string Sender { get; set; }
        public byte[] ByteArray {
            get
            {
                // A star action never gets the cookie appended, and neither does a null or empty
                // cookie.
                if (_cookie != null && _cookie.Length != 0 && Header.Action != "*")
                {
                    return Functions.LinkByteArrays(DorveroEncoding.StrToByteArray(Line), _cookie);
                }
                return DorveroEncoding.StrToByteArray(Line);
            }
        }

        public string Line
        {
            get
            {
                if (Header.Action == "*")
                {
                    // A star request skips every other segment. SubAction, passed through
                    // TruncateLongString with 24, is right-aligned in a 24-character field, and
                    // the whole string then goes through TruncateLongString with 16.
                    string v = $"{"*"}{Header.KeyString}{Functions.TruncateLongString(Header.SubAction, 24),24}";
                    return Functions.TruncateLongString(v, 16);
                }

                string buildString = string.Empty;
                if (!string.IsNullOrEmpty(Header.CallString))
                {
                    // A call string replaces SubAction, TranId, KeyString, the page marker, Sender
                    // and Help. The control, trailer, field, version and adv segments after the
                    // header are still appended.
                    buildString = Convert.ToChar(0) + Header.Action + Header.CallString;
                }
                else
                {
                    buildString = Convert.ToChar(0) + Header.Action + Header.SubAction + Header.TranId + Header.KeyString;
                    // Example: Page '#' and PageId 3 add #1#3, while a PageId of 0 or a NUL page
                    // character adds nothing.
                    if (Header.PageId > 0 && Header.Char.Page != '\0') buildString += $"{Header.Char.Page}1{Header.Char.Page}{Header.PageId}";

                    if (!string.IsNullOrEmpty(Sender)) buildString += "\t" + Sender;

                    // Help values are sent only with the help action. Each of the four is prefixed
                    // by control character 4, and Page is appended directly after them.
                    if (Help != null && Header.Action == "/help=")
                    {
                        buildString += Convert.ToChar(4) + Help.F0;
                        buildString += Convert.ToChar(4) + Help.F1;
                        buildString += Convert.ToChar(4) + Help.F2;
                        buildString += Convert.ToChar(4) + Help.F3;
                        buildString += Help.Page;
                    }
                }

                buildString += Convert.ToChar(0);

                string cntrlB = string.Empty;
                foreach (Ctrl controll in Ctrl)
                {
                    if (!string.IsNullOrEmpty(cntrlB)) cntrlB += ",";
                    cntrlB += controll.Value;
                }
                // All control keys share one segment: two Ctrl entries give /ctrl=K(..),K(..)
                // followed by a NUL.
                if (!string.IsNullOrEmpty(cntrlB)) buildString += $"/ctrl={cntrlB}{Convert.ToChar(0)}";

                foreach (Trailer trailer in PrefixBody)
                {
                    buildString += trailer.Item;
                }
                // Fields are written only for form, get and put actions; for any other action the
                // Field list is ignored.
                if (Header.Action == "/form=")
                {
                    //sets of fields
                    foreach (Field field in Field)
                    {
                        buildString += field.Item;
                    }
                }
                if (Header.Action == "/get =" || Header.Action == "/put =")
                {
                    //sets of fields
                    foreach (Field field in Field)
                    {
                        buildString += field.Item;
                    }
                }

                foreach (Trailer trailer in SubfixBody)
                {
                    buildString += trailer.Item;
                }

                // Every non-star line ends with the version segment, followed by an /adv segment
                // when AdvKey is set.
                buildString += $"/vers={51}{Convert.ToChar(0)}";
                if (!string.IsNullOrEmpty(Header.AdvKey)) buildString += $"/adv ={Header.AdvKey}{Convert.ToChar(0)}";
                return buildString;
            }
        }

        public string SqlExeclString
        {
            get
            {
                foreach (Trailer trailer in PrefixBody)
                {
                    // Only PrefixBody is searched, and the first trailer with keyword sqlq wins.
                    if (trailer.KeyWord.Equals("sqlq")) return trailer.Value;
                }
                return string.Empty;
            }
        }

        public void SetCookie(byte[] cookie)
        {
            _cookie = cookie;
        }
    }
}
