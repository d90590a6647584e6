using System;
using System.Linq;

namespace Dorvero.Core.MivaTra.DorveroParameter.Library
{
    /// <summary>
    /// Represents a T transaction within the Dorvero system
    /// </summary>
    public class DorveroTClass
    {
        #region Variables

        /// <summary>
        /// The Transaction Message
        /// </summary>
        string _message = string.Empty;

        #endregion Variables

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="DorveroTClass" /> class.
        /// </summary>
        /// <param name="lines">Reads the specified T lines.</param>
        public DorveroTClass(string[] lines)
        {
            for (int i = 0; i < lines.Count(); i++)
            {
                string line = lines[i];
                if (i == 0 && !string.IsNullOrEmpty(line))
                {
                    Tran = lines.First().Substring(0, 4);
                    Call = lines.First().Substring(4);
                }
                else
                {
                    if (!string.IsNullOrEmpty(_message))
                    {
                        _message += Environment.NewLine;
                    }

                    _message += line;
                }
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DorveroTClass" /> class.
        /// </summary>
        /// <param name="line">Explodes the transaction.</param>
        public DorveroTClass(string line)
        {
            Tran = line.Substring(0, 4);
            Call = line.Substring(4);
        }

        #endregion Constructor

        #region Properties

        /// <summary>
        /// Gets the transaction.
        /// </summary>
        /// <value>The transaction.</value>
        public string Tran { get; set; } = string.Empty;

        /// <summary>
        /// Gets the call.
        /// </summary>
        /// <value>The call.</value>
        public string Call { get; set; } = string.Empty;

        /// <summary>
        /// Gets the Transaction with the Call.
        /// </summary>
        /// <value>The trans.</value>
        public string Trans { get { return Tran + Call; } }

        /// <summary>
        /// Gets the transaction message.
        /// </summary>
        /// <value>The message.</value>
        public string Message { get { return _message; } set { _message = value; } }
        #endregion Properties
    }
}
