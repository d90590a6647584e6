/*
 * Holds the leading part of a composed message: an action with an optional sub-action, a key
 * string, a page, a call string and a transaction number or name. The constructors fill different
 * subsets and leave the rest at their defaults. TranId turns the stored number or name into the
 * text for the message, based on the action.
 */
using System;

namespace Dorvero.Core.MivaTra.Compose.Library
{
    public class Header
    {
        #region Constructor
        /// <summary>
        /// Header Constructor
        /// </summary>
        public Header(string action, int tranId)
        {
            this.Action = action;
            this.tranId = tranId;
            this.KeyString = string.Empty;
        }

        /// <summary>
        /// Header Constructor
        /// </summary>
        public Header(string action, int tranId,string keyString)
        {
            this.Action = action;
            this.tranId = tranId;
            this.KeyString = keyString;
        }

        /// <summary>
        /// Header Constructor
        /// </summary>
        public Header(string action, string subAction, int tranId)
        {
            this.Action = action;
            this.SubAction = subAction;
            this.tranId = tranId;
            this.KeyString = string.Empty;
        }

        /// <summary>
        /// Header Constructor
        /// </summary>
        public Header(string action, string subAction, int tranId,string keyString)
        {
            this.Action = action;
            this.SubAction = subAction;
            this.tranId = tranId;
            this.KeyString = keyString;
        }

        /// <summary>
        /// Here the transaction is a name rather than a number, and the number stays 0.
        /// </summary>
        public Header(string action, string tran, string keyString)
        {
            this.Action = action;
            this.Tran = tran;
            this.KeyString = keyString;
        }

        /// <summary>
        /// Only the action and call string are set; the key, sub-action and transaction fields keep
        /// their defaults.
        /// </summary>
        public Header(string action, string call)
        {
          this.Action = action;
          this.CallString = call;
        }
        #endregion Constructor

        #region Property
        private int tranId;
        public string Action { get; private set; }
        public string SubAction { get; private set; } = string.Empty;
        public string KeyString { get; private set; } = string.Empty;
        public int PageId { get; set; }
        public string CallString { get; private set; } = string.Empty;
        private string Tran;
        public string AdvKey { get; set; } = string.Empty;
        public Dorvero.Core.MivaTra.DorveroParameter.Library.pChar Char { get; set; }

        /// <summary>
        /// Get, put and "*" actions carry no transaction. An enquiry uses the name when one is set,
        /// and otherwise the converted form id, as ComposeType.Xls also does. Any other action pads
        /// the number to four digits, so 42 becomes "0042".
        /// </summary>
        public string TranId
        {
            get
            {
                if (this.Action == "/get =" || this.Action == "/put =" || this.Action == "*")
                    return string.Empty;
                else if (this.Action == "/enq?=" && !string.IsNullOrWhiteSpace(this.Tran))
                    return Tran;
                else if (this.Action == "/enq?=" || this.Action.Equals(ComposeType.Xls))
                    return Dorvero.Core.Constants.Functions.ConvertFormId(tranId);
                else
                    return string.Format("{0:D4}", this.tranId);
            }
        }
        #endregion Property

        #region Public Method
        #endregion Public Method
    }
}
