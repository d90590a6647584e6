/*
 * Describes a request header: action, optional sub-action, key string, call string and a
 * transaction id given as a number or as text. Constructors taking text or a call string leave the
 * number at 0.
 */
using System;
using Dorvero.Core.Constants;
using Dorvero.Core.MivaTra.DorveroParameter.Library;

namespace Dorvero.Core.MivaTra.Compose.Library {

    public class Header {

        private int tranId;
        private string Tran;

        public string Action { get; private set; }
        public string SubAction { get; private set; } = string.Empty;
        public string KeyString { get; private set; } = string.Empty;
        public string CallString { get; private set; } = string.Empty;
        public int PageId { get; set; }
        public pChar Char { get; set; }
        public string AdvKey { get; set; } = string.Empty;

        public Header(string action, int tranId) {
            Action = action;
            this.tranId = tranId;
            KeyString = string.Empty;
        }

        public Header(string action, int tranId, string keyString) {
            Action = action;
            this.tranId = tranId;
            KeyString = keyString;
        }

        public Header(string action, string subAction, int tranId) {
            Action = action;
            SubAction = subAction;
            this.tranId = tranId;
            KeyString = string.Empty;
        }

        public Header(string action, string subAction, int tranId, string keyString) {
            Action = action;
            SubAction = subAction;
            this.tranId = tranId;
            KeyString = keyString;
        }

        public Header(string action, string tran, string keyString) {
            Action = action;
            Tran = tran;
            KeyString = keyString;
        }

        public Header(string action, string call){
            Action = action;
            CallString = call;
        }

        /// <summary>
        /// Empty for "/get =", "/put =" and "*". The text id for "/enq?=" when it is not blank.
        /// ConvertFormId of the number for "/enq?=" or ComposeType.Xls. Otherwise the number padded
        /// to four digits, e.g. 42 gives "0042" and an unset id "0000".
        /// </summary>
        public string TranId {
            get {
                if (Action == "/get =" || Action == "/put =" || Action == "*")
                    return string.Empty;
                else if (Action == "/enq?=" && !string.IsNullOrWhiteSpace(Tran))
                    return Tran;
                else if (Action == "/enq?=" || Action.Equals(ComposeType.Xls))
                    return Functions.ConvertFormId(tranId);
                else
                    return $"{tranId:D4}";
            }
        }

    }

}
