/*
 * Parses one fixed-width function row of the data file into two keys and trims trailing spaces
 * from each.
 */
using System;

using Dorvero.Core.Constants;

namespace Dorvero.Core.MivaTra.SqlCreater.Library
{
    public class FunctionItem
    {
        // ------------------------------
        // -- Public Properites        --
        // ------------------------------


        #region Public Properites Code


        public String Key0 { get; private set; }

        public String Key1 { get; private set; }


        #endregion


        // ------------------------------
        // -- Public Constructor       --
        // ------------------------------


        #region Public Constructor Code


        public FunctionItem(String line)
        {
            this.Key0 = Functions.ConvertDorveroString(line.Substring(4, 20).TrimEnd());
            // Key1 comes unconverted from columns 27 to 46, so a line shorter than 47 characters
            // makes Substring throw.
            this.Key1 = line.Substring(27, 20).TrimEnd();
        }


        #endregion
    }
}
