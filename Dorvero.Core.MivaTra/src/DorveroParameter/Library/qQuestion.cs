using Dorvero.Core.Debugging;
using Dorvero.Core.Constants;
using System.Linq;

namespace Dorvero.Core.MivaTra.DorveroParameter.Library
{
    /// <summary>
    /// Response by internal help functions <qQuestion>
    /// 1. Question Number
    /// 2. Reply code
    ///     0 = stop (YES)
    ///     1 = continue (No)
    ///     Question Type:
    ///     F = Wait for Form_Key
    ///     Q = Wait for Quit_Key
    ///     Y = Wait for Yes_Key
    ///     N = Wait for No_Key
    ///     R = Wait for Set_Key
    ///     S = Wait for Set_Key
    ///     C = Wait for Cancel_Key
    ///     NA = Wait for Not_Applicable_key
    ///     
    /// 3.Identifer 
    ///     floating point text value (9 characters)
    /// 4. What to display                 -------------------------------
    /// 5. Text                            Text identifier bla  ---       
    /// 6. Text                            Text identifier bla    |---------->
    /// 7. Text                            Text identifier bla  ---
    ///  Verify questions and replies in order to change or erase questions.   
    /// </summary>
    public class qQuestion
    {
        private string _message;

        public int Number { get; set; }
        public int Type { get; set; }
        public string Identifier { get; set; }
        /// <summary>
        /// not verified
        /// </summary>
        public string Message { get
            {
                return Functions.ConvertDorveroString(_message);
            }
            set => _message = value; 
            }

        /// <summary>
        /// Shared logger used to report extra fields.
        /// </summary>
        Log debugLog = Log.GetInstance();
        /// <summary>
        /// Only the first four fields are read. Any further field is logged and dropped.
        /// </summary>
        public qQuestion(string[] values)
        {
            for (int i = 0; i < values.Count(); i++)
            {
                switch (i)
                {
                    case 0:
                        this.Number = Functions.GetIntValue(values[i], 0);
                        break;
                    case 1:
                        this.Type = Functions.GetIntValue(values[i], 0);
                        break;
                    case 2:
                        this.Identifier = values[i];
                        break;
                    case 3:
                        this.Message = values[i];
                        break;
                    default:
                        debugLog.Message($"qQuestion switch({i}) is missing");
                        break;
                }
            }
        }
    }
}
