using Dorvero.Core.Constants;
using System;
using System.Linq;

namespace Dorvero.Core.MivaTra.DorveroParameter.Library
{
    /// <summary>
    /// 0       Document Identifier
    /// 1       Date Start YYMMDD
    /// 2 	    Time Start HHMM
    /// 3 	    Important’s code
    /// 4	    Category code
    /// 5 	    Category description
    /// 6 	    Description of what is being entered into calendar 
    /// 7-9	    Not be used now
    /// 10 	    Date End
    /// 11	    Time End 
    /// </summary>
    public class pCalendar
    {
        private string _item;
        public pCalendar(string item)
        {
            _item = item;
        }

        /// <summary>
        /// Splits the line again on every access. Each property below repeats that split.
        /// </summary>
        public string[] Items
        {
            get
            {
                return _item.Split('\t');
            }
        }
        public string BaseLine => _item;
        /// <summary>
        /// Requires at least 12 fields, since End reads index 11.
        /// </summary>
        public bool Valid
        {
            get
            { 
                if (String.IsNullOrEmpty(_item))
                    return false;
                if (Items.Count() < 12)
                    return false;
                return true;
            }
        }

        public string DocumentId { get { return Items[0].ToString(); } }
        public DateTime Start { get { return Functions.ConvertDorveroDateTime(Items[1], Items[2]); } }
        public DateTime End { get { return Functions.ConvertDorveroDateTime(Items[10], Items[11]); } }


        public string ImportantsCode { get { return Items[3].ToString(); } }
        public string CategorieCode { get { return Items[4].ToString(); } }
        public string CategorieName { get { return Items[5].ToString(); } }
        public string Subject { get { return Items[6].ToString(); } }
    }
}
