/*
 * Builds one outgoing request message from a header, optional help data, control keys, fields and
 * prefix and suffix trailer items. Line assembles the text: a header segment that starts with NUL,
 * then the /ctrl=, body, /vers=, /adv = and /dev = segments. When the action is "*", Line returns
 * a short fixed form instead. ByteArray encodes Line and, except for "*", appends cookie bytes,
 * which start as the shared CommunicationLogic cookie and can be replaced through SetCookie.
 * Header must be set before Line or ByteArray is read.
 */
using System;
using System.Collections.Generic;

using Dorvero.Core.Communication;
using Dorvero.Core.MivaTra.Compose.Library;

namespace Dorvero.Core.MivaTra.Compose
{
    public class LogicCompose
    {
        public LogicCompose()
        { }

        public List<Library.Trailer> SubfixBody = new List<Library.Trailer>();
        public List<Library.Trailer> PrefixBody = new List<Library.Trailer>();
        public List<Field> Field = new List<Field>();
        public List<Ctrl> Ctrl = new List<Library.Ctrl>();

        /// <summary>
        /// The cookie reference is captured from the CommunicationLogic singleton when the object
        /// is constructed, so replacing the shared cookie later does not reach this instance unless
        /// SetCookie is called.
        /// </summary>
        private byte[] _cookie = CommunicationLogic.GetInstance().CookieColliection.Cookie;
        public Library.Header Header { get; set; }
        public Help Help { get; set; }
        public string Sender { get; set; }

        public byte[] ByteArray
        {
            get
            {
                // The cookie is appended only when it is non-empty and the action is not "*", so
                // the short "*" line is always sent without it.
                if (this._cookie != null && this._cookie.Length > 0 && Header.Action != "*")
                {
                    return Dorvero.Core.Constants.Functions.LinkByteArrays(Constants.DorveroEncoding.StrToByteArray(Line), _cookie);
                }
                else
                {
                    return Dorvero.Core.Constants.DorveroEncoding.StrToByteArray(Line);
                }
            }
        }

        public string Line
        {
            get
            {
                // The "*" form is a star, then the key string, then SubAction truncated to 24 and
                // padded on the right to width 24. The whole string then goes through
                // TruncateLongString with 16, and none of the segments built below are added.
                if (Header.Action == "*")
                {
                    return
                            Constants.Functions.TruncateLongString(
                                 string.Format(
                                    "{0}{1}{2,-24}",
                                    "*",
                                    this.Header.KeyString,
                                    Constants.Functions.TruncateLongString(this.Header.SubAction, 24)
                                    ),
                             16);
                }

                string str = string.Empty;
                // A non-empty CallString replaces SubAction, TranId, KeyString, the paging
                // segment, Sender and Help entirely.
                if (string.IsNullOrEmpty(Header.CallString) == false)
                {
                    str = Convert.ToChar(0) + this.Header.Action + this.Header.CallString;
                }
                else
                {
                    str =
                            Convert.ToChar(0) +
                            this.Header.Action +
                            this.Header.SubAction +
                            this.Header.TranId +
                            this.Header.KeyString;

                    // Builds the paging segment; for example, Char.Page 3 and PageId 7 give
                    // "3137".
                    if (this.Header.PageId > 0 && this.Header.Char.Page > 0)
                    {
                        str += string.Format("{0}1{1}{2}", this.Header.Char.Page, this.Header.Char.Page, this.Header.PageId);
                    }

                    if (string.IsNullOrEmpty(this.Sender) == false)
                    {
                        str = str + "\t" + this.Sender;
                    }

                    // Help values are separated by character 4, and Page follows F3 with no
                    // separator. This step is skipped when Help is null or the action is not
                    // "/help=".
                    if (this.Help != null && Header.Action == "/help=")
                    {
                        str += Convert.ToChar(4) + this.Help.AskFieldValue;
                        str += Convert.ToChar(4) + this.Help.KeyValue;
                        str += Convert.ToChar(4) + this.Help.LastOpenFieldValue;
                        str += Convert.ToChar(4) + this.Help.F3;

                        str += this.Help.Page;
                    }
                }

                // This NUL closes the header segment, and the /ctrl=, /vers=, /adv = and /dev =
                // segments each end with their own NUL.
                str += Convert.ToChar(0);

                string ctrl = string.Empty;
                foreach (var item in this.Ctrl)
                {
                    // A comma is added only once ctrl is non-empty, so two controls give
                    // "K(1,2,3,4),K(5,6,7,8)" with no leading comma.
                    if (string.IsNullOrEmpty((string)ctrl) == false)
                    {
                        ctrl += ",";
                    }
                    ctrl = ctrl + item.Value;
                }

                if (string.IsNullOrEmpty(ctrl) == false)
                {
                    str += string.Format("/ctrl={0}{1}", ctrl, Convert.ToChar(0));
                }

                foreach (var item in this.PrefixBody)
                {
                    str += item.Item;
                }

                // Fields are written only for /form=, /get = and /put =, and other actions ignore
                // the Field list. The body order is prefix items, then fields, then suffix items.
                if (this.Header.Action == "/form=")
                {
                    foreach (var item in this.Field)
                    {
                        str += item.Item;
                    }
                }

                if (this.Header.Action == "/get =" || this.Header.Action == "/put =")
                {
                    foreach (var item in this.Field)
                    {
                        str += item.Item;
                    }
                }

                foreach (var item in this.SubfixBody)
                {
                    str += item.Item;
                }

                // The version segment is always sent, with the fixed value 52.
                str += string.Format("/vers={0}{1}", 52, Convert.ToChar(0));

                if (string.IsNullOrEmpty(this.Header.AdvKey) == false)
                {
                    str += string.Format("/adv ={0}{1}", this.Header.AdvKey, Convert.ToChar(0));
                }

                // Takes the device tag from the shared CommunicationLogic mode, and any other mode
                // adds no /dev = segment.
                switch (CommunicationLogic.GetInstance().Devies)
                {
                    case Dorvero.Core.Communication.Library.DeviesMode.Desktop:
                        str += string.Format("/dev =bil{0}", Convert.ToChar(0));
                        break;
                    case Dorvero.Core.Communication.Library.DeviesMode.Mobil:
                        str += string.Format("/dev =mob{0}", Convert.ToChar(0));
                        break;
                    case Dorvero.Core.Communication.Library.DeviesMode.Tablet:
                        str += string.Format("/dev =tab{0}", Convert.ToChar(0));
                        break;
                    default:
                        break;
                }

                return str;
            }
        }

        public string SqlExeclString
        {
            get
            {
                // Returns the Value of the first prefix item whose KeyWord is "sqlq", or an empty
                // string when none matches; suffix items are not searched.
                foreach (var item in this.PrefixBody)
                {
                    if (item.KeyWord.Equals("sqlq"))
                    {
                        return item.Value;
                    }
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// Replaces the cookie that ByteArray uses, and a null or empty array makes ByteArray send
        /// the line without a cookie.
        /// </summary>
        public void SetCookie(byte[] cookie)
        {
            this._cookie = cookie;
        }
    }
}
