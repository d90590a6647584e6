/*
 * Models a carbon-copy recipient as an initial plus an integer status, and turns a list of them
 * into one "Cc:" line.
 */
using System.Collections.Generic;
using System.Linq;

namespace Dorvero.Core.MivaTra.DocumentStructure.Library
{
    public class CarbonCopying
    {
        public CarbonCopying(string initial, int status)
        {
            _initial = initial;
            _status = status;
        }

        private string _initial;
        private int _status;

        public string Initial => _initial;

        public int Status => _status;
    }

    public class CarbonCopyingCollction : List<CarbonCopying>
    {
        public new void Add(CarbonCopying item)
        {
            base.Add(item);
        }

        /// <summary>
        /// Returns an empty string for an empty list, otherwise "Cc: " followed by each initial
        /// with a mark from its status. Example: (AB,0),(CD,1),(EF,2) gives "Cc: -AB CD +EF".
        /// </summary>
        public string ToString()
        {
            if (Count == 0)
            {
                return string.Empty;
            }

            string buffer = "Cc: ";
            foreach (var item in this)
            {
                // Only the first element starts without a space, so initials after it are
                // separated by single spaces.
                if (!ReferenceEquals(item, this.First()))
                {
                    buffer = buffer + " ";
                }

                // Status 0 adds "-", status 2 adds "+", and any other status adds no mark.
                switch (item.Status)
                {
                    case 0:
                        {
                            buffer = buffer + "-";
                            break;
                        }

                    case 2:
                        {
                            buffer = buffer + "+";
                            break;
                        }
                }

                buffer = buffer + item.Initial;
            }

            return buffer;
        }
    }
}
