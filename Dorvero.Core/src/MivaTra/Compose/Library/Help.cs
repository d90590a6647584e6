/*
 * Bundles the values sent with a help request: the ask and key field values, the last open field's
 * value, F3 and the page, and only the page can change after construction.
 */
namespace Dorvero.Core.MivaTra.Compose.Library
{
    public class Help
    {
        #region Constructor
        public Help(string askValue, string keyValue, string lastOpenFieldValue,
            string f3, string page)
        {
            this.AskFieldValue = askValue;
            this.KeyValue = keyValue;
            this.LastOpenFieldValue = lastOpenFieldValue;
            this.F3 = f3;
            this.Page = page;
        }
        #endregion Constructor

        #region Property
        public string AskFieldValue { get; }
        public string KeyValue { get; }
        public string LastOpenFieldValue { get; }
        public string F3 { get;  }
        public string Page { get; set; }
        #endregion Property

        #region Public Method
        #endregion Public Method
    }
}
