/*
 * Two small parsers for raw strings. pAltMenuText reads its parts out of one entry string on every
 * property access. ParameterCompany takes a number and a converted name from a pre-split array of
 * values.
 */
using Dorvero.Core.Constants;
using Dorvero.Core.Debugging;
using Dorvero.Core.MivaTra.DorveroParameter.Library;
using System;
using System.Linq;

namespace Dorvero.Core.MivaTra.DorveroParameter.Library
{
    public class pAltMenuText
    {
		private int Page;
        public string Value { get; set; }
        public pAltMenuText(string value, int iPage)
        {
			Value = value;
			Page = iPage;
        }
        /// <summary>
        /// Value layout: character 0 is Type, characters 1 to 4 are Tran, and the rest holds Key
        /// and Title. Key and Title are split at the character whose code equals Page.
        /// </summary>
        public int Type
        {
            get
            {
                return Functions.GetIntValue(Value.Substring(0, 1), 0);
            }
        }
        public string Tran
        {
            get
            {
                return Value.Substring(1, 4);
            }
        }
        public string QuickTran
        {
            get { return Tran + Key; }
        }
        public string Key
        {
            get
            {
                // Without that separator, Key is empty and Title is everything after the
                // five-character prefix. With it, Key is the text between the prefix and the
                // separator.
                string[] list = Value.Split(Convert.ToChar(Page));
                if (list.Count() > 1)
                    return list[0].Substring(5);
                else
                    return string.Empty;
            }
        }
        public string Title
        {
            get
            {
                string[] list = Value.Split(Convert.ToChar(Page));
                if (list.Count() > 1)
                    return list[1];
                else
                    return Value.Substring(5);
            }
        }
    }

    public class ParameterCompany
    {
        public int Number { get; private set; }
        public string Name { get; private set; }

        /// <summary>
        /// values must hold at least two entries.
        /// </summary>
        public ParameterCompany(string[] values)
        {
            Number = Functions.GetIntValue(values[0], 0);
            Name = Functions.ConvertDorveroString(values[1]);
        }
    }
}
