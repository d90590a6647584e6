/*
 * Builds a header from a record split on character 4. Field 1 is the code. Field 0 is the title:
 * its first character is kept, the rest is lowercased, underscores become spaces and trailing
 * blanks are trimmed.
 */
using System;
using System.Linq;

namespace Dorvero.Core.MivaTra.Calendar.Library {

    public class CalendarHeader {

        public CalendarHeader(string value){
            string[] felts = value.Split(Convert.ToChar(4));
            
            for (int i = 0; i < felts.Count(); i++) {

                switch (i) {
                    case 0:
                        // E.g. "MY_GROUP  " gives "My group"; an empty first field throws.
                        Title = $"{felts[i][0]}{felts[i].Substring(1).ToLower().Replace('_', ' ').TrimEnd()}";
                        break;

                    case 1:
                        Code = $"{felts[i]}";
                        break;
                }
            }
        }

        public string Title { get; private set; }
            
        public string Code { get; private set; }
    }

}
