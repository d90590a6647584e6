/*
 * Parses a string array by position: index 0 goes into Number, index 1 is kept as raw text in
 * ComparySystemName, and index 2 goes into FsrFileLoader. Entries past the third are ignored
 * without logging, and missing ones leave 0, or null for the name.
 */
using Dorvero.Core.Constants;
using System.Linq;

namespace Dorvero.Core.MivaTra.DorveroParameter.Library
{
    public class pVersion
    {
        public int Number { get; set; }

        public string ComparySystemName { get; set; }

        public int FsrFileLoader { get; set; }

        public pVersion(string[] value)
        {
            for (int i = 0; i < value.Count(); i++)
            {
                switch (i)
                {
                    case 0:
                        Number = Functions.GetIntValue(value[i], 0);
                        break;

                    case 1:
                        ComparySystemName = value[i];
                        break;

                    case 2:
                        FsrFileLoader = Functions.GetIntValue(value[i], 0);
                        break;
                }
            }
        }
    }
}
