using Dorvero.Core.Constants;
using System.Linq;

namespace Dorvero.Core.MivaTra.DorveroParameter.Library
{
    /// <summary>
    /// 1. integer nr. number corresponds to the 
    ///          form mode number used in Loader/Profiler
    /// 2. CompSys name (3-6 char) Compare dorvero system
    /// 3. FSR File Loader dependent of #2 = 3
    /// </summary>
    public class pVersion
    {
        public int Number { get; set; }
        public string ComparySystemName { get; set; } //max 6 charator
        public int FsrFileLoader { get; set; }
        /// <summary>
        /// Fields are read by position. Extra values are ignored, and missing numbers stay 0.
        /// </summary>
        public pVersion(string[] value)
        {
            for (int i = 0; i < value.Count(); i++)
            {
                switch (i)
                {
                    case 0:
                        this.Number = Functions.GetIntValue(value[i], 0);
                        break;
                    case 1:
                        this.ComparySystemName = value[i];
                        break;
                    case 2:
                        this.FsrFileLoader = Functions.GetIntValue(value[i], 0);
                        break;
                }
            }
        }
    }
}
