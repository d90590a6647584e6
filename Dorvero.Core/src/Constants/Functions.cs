/*
 * Static helpers with no shared state convert between DateTime values and the journal's text codes
 * for dates, times and form ids, fill '%' gaps in message templates, swap bracket codes with
 * Nordic letters, build and shift Color values, strip markup, hash files and round-trip objects
 * through XmlSerializer. The date, time and colour parsers all go through GetIntValue or
 * GetColorInt, so an unparsable piece becomes 0 instead of throwing. ConvertDorveroString is the
 * only method that reads outside state: it checks Values.LatiCode before calling CharSwapCode on
 * each character.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO.Compression;
using System.Linq;
using System.Security.Cryptography;
using System.Xml;
using System.IO;
using System.Text.RegularExpressions;
using Dorvero.Core.Constants;

namespace Dorvero.Core.Constants
{
    public static class Functions
    {
        /// <summary>
        /// Upper-cases only the first character with the current culture and keeps the rest as
        /// given; null and empty input are returned unchanged.
        /// </summary>
        public static string FirstCharToUpper(string input)
        {
            if (String.IsNullOrEmpty(input))
            {
                return input;
            }
            else
            {
                return input.First().ToString().ToUpper() + input.Substring(1);
            }
        }

        public static int DateTimeToInt(DateTime dt)
        {
            // Time of day is dropped, so any moment on one day gives the same number: the base day
            // gives 0 + 2 = 2 and the day after it gives 3.
            TimeSpan ts = dt.Date - new DateTime(2000, 1, 1);
            return (int)ts.TotalDays + 2;
        }

        public static string ConvertFormId(int _formId)
        {
            // Ids 1 to 999 become "D" plus three digits (42 gives "D042"); other ids take the "d"
            // branch with 1000 subtracted (1042 gives "d042").
            if (_formId < 1000 && _formId > 0)
            {
                return "D" + string.Format(_formId.ToString("000"));
            }
            else
            {
                return "d" + string.Format((_formId - 1000).ToString("000"));
            }
        }

        /// <summary>
        /// Reverses the int overload: "d042" gives 42 + 1000 = 1042 and "D042" gives 42. Any other
        /// first letter gives -1, and the string must have at least one character because index 0
        /// is read.
        /// </summary>
        public static int ConvertFormId(string _formId)
        {
            if (_formId[0] != 'd' && _formId[0] != 'D')
            {
                return -1;
            }
            // Digits that cannot be parsed become 0, so "Dxx" gives 0 and "dxx" gives 1000.
            int var = GetIntValue(_formId.Substring(1));
            if (_formId[0] == 'd')
            {
                var += 1000;
            }
            return var;
        }

        public static string DorveroPrint(string p, string s0)
        {
            List<string> list = new List<string>() { s0 };
            string[] s = list.ToArray();
            return DorveroPrint(p, s);
        }

        public static Object HumanDateTime(DateTime date)
        {
            // Uses the current culture's short patterns, so the text differs between machines with
            // different regional settings.
            return date.ToShortDateString() + " " + date.ToShortTimeString();
        }

        public static string DorveroPrint(string p, string[] s)
        {
            // Each '%' marks a gap that takes the next argument in order. With "Hi % and %" and {
            // "A" }, the pieces are "Hi ", " and " and "", which gives "Hi A and %": a gap with no
            // argument keeps its '%', and extra arguments are ignored.
            string[] a = p.Split('%');
            if (s.Count() == 0) { return p; }
            string newValue = string.Empty;
            for (int i = 0; i < a.Count(); i++)
            {
                newValue = newValue + a[i];
                if (a.Count() - 1 > i)
                {
                    if (s.Count() <= i)
                    {
                        newValue += "%";
                    }
                    else
                    {
                        newValue = newValue + s[i];
                    }
                }
            }
            return newValue;
        }

        public static string GetShortcutKeysByCount(int index)
        {
            //index = 0 dan beri
            if (index < 10)
            {
                return index.ToString();
            }
            else
            {
                //A = 65
                int charVal = index + 55;
                return Convert.ToChar(charVal).ToString();
            }
        }

        public static int GetIntValue(string s, int defaultValue = 0)
        {
            int value;
            // Parses with the current culture, and any parse failure, null included, gives
            // defaultValue.
            if (!Int32.TryParse(s, out value))
            {
                value = defaultValue;
            }
            return value;
        }

        public static double GetDouble(string s, double defaultValue = 0)
        {
            double value;
            // Uses the current culture, so the accepted decimal separator depends on the machine's
            // regional settings.
            if (!double.TryParse(s, out value))
            {
                value = defaultValue;
            }
            return value;
        }

        public static float GetFloat(string s, float defaultValue = 0)
        {
            float value;
            if (!float.TryParse(s, out value))
            {
                value = defaultValue;
            }
            return value;
        }

        public static bool GetBool(string s, bool defaultValue)
        {
            // Only null or empty text gives defaultValue; non-empty text goes to bool.TryParse,
            // which accepts "true" or "false" in any letter case.
            if (String.IsNullOrEmpty(s))
            {
                return defaultValue;
            }
            else
            {
                bool result;
                bool.TryParse(s, out result);
                return result;
            }
        }

        public static string GetMD5HashFromFile(string fileName)
        {
            using (var md5 = MD5.Create())
            {
                using (var stream = File.OpenRead(fileName))
                {
                    // BitConverter writes dash-separated upper-case hex pairs, so dropping the
                    // dashes leaves 32 upper-case hex characters; the using blocks close the file
                    // even if hashing throws.
                    return BitConverter.ToString(md5.ComputeHash(stream)).Replace("-", string.Empty);
                }
            }
        }

        public static string Between(string STR, string FirstString, string LastString)
        {
            // Both markers are searched from the start of STR, so LastString must first occur
            // after the end of FirstString. For example, "a[b]c" with "[" and "]" gives Pos1 = 2
            // and Pos2 = 3, and the result is "b".
            int Pos1 = STR.IndexOf(FirstString) + FirstString.Length;
            int Pos2 = STR.IndexOf(LastString);
            return STR.Substring(Pos1, Pos2 - Pos1);
        }

        public static char GetCharSet(string c)
        {
            // Reads a decimal character code, so "65" gives 'A'; text that does not parse gives
            // the char with code 0.
            int iChar = GetIntValue(c);
            return Convert.ToChar(iChar);
        }

        private static int CharSwapCode(int iCode)
        {
            // The mapping works both ways, so running it twice on a character gives back the
            // original; every other code passes through unchanged.
            switch (iCode)
            {
                case 91: return 198;//[ -> Æ
                case 92: return 216;//\ -> Ø
                case 93: return 197;//] -> Å
                case 123: return 230;//æ
                case 124: return 248;//ø
                case 125: return 229;//å
                case 198: return 91;
                case 216: return 92;
                case 197: return 93;
                case 230: return 123;
                case 248: return 124;
                case 229: return 125;
                default: return iCode;
            }
        }

        public static int GetIso8601WeekOfYear(DateTime time)
        {
            // Get the day of the week
            DayOfWeek day = CultureInfo.InvariantCulture.Calendar.GetDayOfWeek(time);

            // Monday to Wednesday fall in the same week as the following Thursday
            if (day >= DayOfWeek.Monday && day <= DayOfWeek.Wednesday)
                time = time.AddDays(3);

            // Return the week of our adjusted day
            return CultureInfo.InvariantCulture.Calendar.GetWeekOfYear(time, CalendarWeekRule.FirstFourDayWeek, DayOfWeek.Monday);
        }

        public static string PrintMessage(string p, string s0)
        {
            List<string> list = new List<string>();
            list.Add(s0);
            string[] s = list.ToArray();
            return PrintMessage(p, s);
        }

        public static string PrintMessage(string p, string[] s)
        {
            // Uses the same '%' gap filling as DorveroPrint, with the same results for missing or
            // extra arguments.
            string[] a = p.Split('%');
            if (s.Count() == 0) { return p; }
            string newValue = string.Empty;
            for (int i = 0; i < a.Count(); i++)
            {
                newValue = newValue + a[i];
                if (a.Count() - 1 > i)
                {
                    if (s.Count() <= i)
                    {
                        newValue += "%";
                    }
                    else
                    {
                        newValue = newValue + s[i];
                    }
                }
            }
            return newValue;
        }

        public static string ConvertDorveroString(this string p)
        {
            // When Values.LatiCode is 2, the text is returned untouched; otherwise every character
            // goes through CharSwapCode.
            if (String.IsNullOrEmpty(p) || Values.LatiCode == 2)
            {
                return p;
            }
            else
            {
                char[] sArray = p.ToCharArray();
                for (int i = 0; i < sArray.Count(); i++)
                {
                    sArray[i] = Convert.ToChar(CharSwapCode(Convert.ToInt32(sArray[i])));
                }
                return new string(sArray);
            }
        }

        public static string TruncateLongString(string str, int maxLength)
        {
            return str.Substring(0, Math.Min(str.Length, maxLength));
        }

        public static string TruncateLongStringFixLenght(string str, int maxLength, int minLength)
        {
            // The text is first cut to maxLength and then padded with spaces up to minLength. For
            // example, "abc" with 5 and 6 gives "abc" followed by three spaces, and if minLength
            // is above maxLength the result is minLength long.
            string s = str.Substring(0, Math.Min(str.Length, maxLength));
            if (s.Length < minLength)
            {
                s += new string(' ', (minLength - s.Length));
            }
            return s;
        }

        public static byte[] LinkByteArrays(byte[] _f0, byte[] _f1)
        {
            // The result holds all of _f0 followed by all of _f1, and its length is the sum of
            // both lengths.
            byte[] buffer = new byte[_f0.Length + _f1.Length];

            int idx = 0;
            for (int i = 0; i < _f0.Length; i++) { buffer[idx] = _f0[i]; idx++; }
            for (int i = 0; i < _f1.Length; i++) { buffer[idx] = _f1[i]; idx++; }
            return buffer;
        }

        public static Color GetColor(string RGB)
        {
            // Expects at least nine characters, three per channel. Shorter text gives
            // SystemColors.Info, and characters after the ninth are ignored.
            if (RGB.Length < 9) { return SystemColors.Info; }
            string r = RGB.Substring(0, 3);
            string g = RGB.Substring(3, 3);
            string b = RGB.Substring(6, 3);
            return GetColor(r, b, g);
        }

        public static Color GetColor(int R, int B, int G)
        {
            int totalSume = R + B + G;

            // Three zero channels give Color.Empty instead of opaque black.
            if (totalSume == 0) { return System.Drawing.Color.Empty; }
            return Color.FromArgb(R, G, B);
        }

        public static Color GetColor(string R, string B, string G)
        {
            // GetColorInt limits each part to 0 to 255: text that does not parse becomes 0, and
            // "300" or "-5" becomes 255.
            int rR = GetColorInt(R, 0, 255);
            int rB = GetColorInt(B, 0, 255);
            int rG = GetColorInt(G, 0, 255);

            int totalSume = rR + rB + rG;

            // When all three parts are zero, the result is Teal instead of black.
            if (totalSume == 0) { return System.Drawing.Color.Teal; }
            return Color.FromArgb(rR, rG, rB);
        }

        public static Color GetColor(Color c1, float factor)
        {
            return GetColor(c1, factor, false);
        }

        public static Color GetColor(Color c1, float factor, bool loopOver)
        {
            // Alpha is kept, each channel is multiplied by factor, and values above 255 end up
            // capped at 255. A factor of 0.5 turns a channel of 200 into 100.
            byte A = (byte)c1.A;

            int R = (int)(c1.R * factor);
            if (R > 255 & loopOver) { R = (int)(c1.R * (2 - factor)); }
            if (R > 255) { R = 255; }

            int G = (int)(c1.G * factor);
            if (G > 255 & loopOver) { G = (int)(c1.G * (2 - factor)); }
            if (G > 255) { G = 255; }

            int B = (int)(c1.B * factor);
            if (B > 255 & loopOver) { B = (int)(c1.B * (2 - factor)); }
            if (B > 255) { B = 255; }

            return System.Drawing.Color.FromArgb(A, R, G, B);
        }

        public static Color Blend(this Color color, Color backColor, double amount)
        {
            // An amount of 1 gives color and 0 gives backColor; with 0.5, a channel of 200 over
            // 100 gives 150.
            byte r = (byte)((color.R * amount) + backColor.R * (1 - amount));
            byte g = (byte)((color.G * amount) + backColor.G * (1 - amount));
            byte b = (byte)((color.B * amount) + backColor.B * (1 - amount));
            return Color.FromArgb(r, g, b);
        }

        public static int GetColorInt(this string p, int min = Int32.MinValue, int max = Int32.MaxValue)
        {
            int i = Dorvero.Core.Constants.Functions.GetIntValue(p, 0);
            // A value outside the range gives max, not the nearer limit, so a number below min
            // also becomes max.
            if (i < min || i > max) { return max; } else { return i; }
        }

        public static string ConvertToDorveroDateTime(DateTime dateTime, string FormatCode)
        {
            // The codes are case-sensitive: "d" and "D" give different digit orders, and an
            // unknown code gives an empty string.
            switch (FormatCode)
            {
                case "d": return dateTime.ToString("yyyyMMdd");
                case "D": return dateTime.ToString("ddMMyyyy");
                case "x": return dateTime.ToString("dd.MM.yy");
                case "t":
                    // Exactly midnight gives no time text, so a date with no time of day is
                    // written without a time.
                    if (dateTime.Hour == 0 && dateTime.Minute == 0) { return string.Empty; }
                    return dateTime.ToString("HH:mm");

                default: break;
            }
            return "";
        }

        public static string TimeStamp()
        {
            // Local time as 14 digits, year first, so the stamps sort in time order when compared
            // as text.
            return DateTime.Now.ToString("yyyyMMddHHmmss");
        }

        public static TimeSpan ConvertDorveroTimeSpan(string time)
        {
            if (time.Length.Equals(0))
            {
                return new TimeSpan(0, 0, 0);
            }

            // Short input is padded on the left to the "HH:mm" shape, so "9:30" becomes "09:30";
            // the minutes are always read from positions 3 and 4.
            if (time.Length < 5) { time = time.PadLeft(5, '0'); }
            int h = GetIntValue(time.Substring(0, 2));
            int m = GetIntValue(time.Substring(3, 2));
            // A minute count of 60 is carried into the hour: "07:60" gives 8:00.
            if (m.Equals(60))
            {
                h++;
                m = 0;
            }

            return new TimeSpan(h, m, 0);
        }

        public static DateTime ConvertDorveroDateTime(string Date, string Time)
        {
            return ConvertDorveroDateTime(Date, Time, false, false);
        }

        public static DateTime ConvertDorveroDateTime(string Date, string Time, bool GetSwitch = false)
        {
            return ConvertDorveroDateTime(Date, Time, GetSwitch, false);
        }

        /// <summary>
        /// Null or empty date text gives DateTime.MinValue. Otherwise the date layout is chosen
        /// from where the dots fall, and the time text is read as "HH:mm", or as "HHmm" when
        /// getSwitch is set.
        /// </summary>
        public static DateTime ConvertDorveroDateTime(string date, string time, bool getSwitch = false, bool timeStamp = false)
        {
            if (String.IsNullOrEmpty(date))
            {
                return DateTime.MinValue;
            }

            string DD, MM, RYYYY;

            // For "dd.MM.yy", the two-digit year is put in this century unless that would be later
            // than the current year. A year part of 99 gives 2099 while the current year is lower,
            // so 1999 is used.
            if (!getSwitch && date[2] == '.')
            {
                DD = date.Substring(0, 2);
                MM = date.Substring(3, 2);
                string sY = "20";
                if (2000 + GetIntValue(date.Substring(6, 2)) > DateTime.Today.Year)
                {
                    sY = "19";
                }
                RYYYY = sY + date.Substring(6, 2);
            }
            else
                if (date[3] == '.' || date[4] == '.')
            {
                string[] dateVal = date.Split('.');
                // A first part of three characters means a one-digit day followed by two month
                // digits; a part of four characters gives two digits each.
                if (dateVal[0].Length == 3)
                {
                    DD = date.Substring(0, 1);
                    MM = date.Substring(1, 2);
                }
                else
                {
                    DD = date.Substring(0, 2);
                    MM = date.Substring(2, 2);
                }
                RYYYY = dateVal[1];
            }
            else
            {
                RYYYY = date.Substring(0, 4);
                MM = date.Substring(4, 2);
                DD = date.Substring(6, 2);
                // The layout is read as yyyyMMdd first, and if positions 6 and 7 hold more than 31,
                // or positions 4 and 5 hold more than 12, the same text is re-read as ddMMyyyy.
                if (GetIntValue(DD) > 31 || GetIntValue(MM) > 12)
                {
                    RYYYY = date.Substring(4, 4);
                    MM = date.Substring(2, 2);
                    DD = date.Substring(0, 2);
                }
            }

            int iYYYY = GetIntValue(RYYYY);
            int iMM = GetIntValue(MM);
            int iDD = GetIntValue(DD);

            if (String.IsNullOrEmpty(time))
            {
                return new DateTime(iYYYY, iMM, iDD);
            }
            string hh, mm;
            if (!getSwitch)
            {
                if (time.Length < 5)
                {
                    time = time.PadLeft(5, '0');
                }
                hh = time.Substring(0, 2);
                mm = time.Substring(3, 2);
            }
            else
            {
                // In the getSwitch layout, a time of three characters is padded to four, so "930"
                // becomes "0930", with hours at 0 and 1 and minutes at 2 and 3.
                if (time.Length < 5) { time = time.PadLeft(4, '0'); }
                hh = time.Substring(0, 2);
                if (String.IsNullOrWhiteSpace(hh)) { hh = "00"; }
                mm = time.Substring(2, 2);
                if (String.IsNullOrWhiteSpace(mm)) { mm = "00"; }
            }
            string ss = "0";
            if (timeStamp)
            {
                // A timestamp time is parsed as a number and zero-padded to eight digits, and
                // hours, minutes and seconds are then taken from the first six digits.
                time = GetIntValue(time).ToString("00000000");
                hh = time.Substring(0, 2);
                mm = time.Substring(2, 2);
                ss = time.Substring(4, 2);
            }
            if (hh.Length == 0 || mm.Length == 0)
            {
                return new DateTime(iYYYY, iMM, iDD);
            }
            int iHH = GetIntValue(hh);
            int iMM2 = GetIntValue(mm);

            // Minute 59 is rounded up to the next full hour when the hour is below 23, so 10:59
            // gives 11:00.
            if (iHH < 23 && iMM2 == 59)
            {
                iHH++;
                iMM2 = 0;
            }

            int iSS = GetIntValue(ss);

            // Hours beyond 23 are clamped to 23:59, so the DateTime constructor never receives an
            // hour of 24.
            if (iHH > 23)
            {
                iHH = 23;
                iMM2 = 59;
            }

            return new DateTime(iYYYY, iMM, iDD, iHH, iMM2, iSS);
        }

        public static string InCode(bool value)
        {
            // true gives "1" and false gives an empty string, not "0".
            if (value.Equals(true))
            {
                return "1";
            }

            return string.Empty;
        }

        public static string HtmlStrip(string input)
        {
            // Style and xml blocks are removed before the general tag pass, because otherwise
            // their contents would stay behind as text. These patterns are case-sensitive and only
            // match tags with no attributes.
            input = Regex.Replace(input, "<style>(.|\n)*?</style>", string.Empty); // remove styles
            input = Regex.Replace(input, @"<xml>(.|\n)*?</xml>", string.Empty); // remove xml

            input = Regex.Replace(input, "<(.|\n)*?>", string.Empty);
            // "&nbsp;" is deleted, not turned into a space, so the words on each side of it run
            // together.
            input = input.Replace("&nbsp;", string.Empty);

            int inputLen = 0;
            // Only leading carriage returns and line feeds are skipped; spaces and trailing line
            // breaks stay.
            for (; inputLen < input.Length; inputLen++)
            {
                if (input[inputLen] != '\r' && input[inputLen] != '\n') { break; }
            }
            return input.Substring(inputLen);
        }

        public static string GetXMLFromObject(object o)
        {
            StringWriter sw = new StringWriter();
            XmlTextWriter tw = null;
            try
            {
                // The serializer is built for the runtime type of o, so a null o throws here and
                // ends in an empty result.
                var serializer = new System.Xml.Serialization.XmlSerializer(o.GetType());
                tw = new XmlTextWriter(sw);
                serializer.Serialize(tw, o);
            }
            catch (Exception)
            {
            }
            finally
            {
                sw.Close();
                if (tw != null)
                {
                    tw.Close();
                }
            }
            // StringWriter keeps its text after Close, so this returns whatever was written. If
            // serialization failed partway, that can be partial or empty XML.
            return sw.ToString();
        }

        /// <summary>
        /// Deserializes xml into objectType and returns null if parsing or deserialization throws.
        /// </summary>
        public static Object ObjectToXML(string xml, Type objectType)
        {
            StringReader strReader = null;
            XmlTextReader xmlReader = null;
            Object obj = null;
            try
            {
                strReader = new StringReader(xml);
                var serializer = new System.Xml.Serialization.XmlSerializer(objectType);
                xmlReader = new XmlTextReader(strReader);
                // With no resolver, external DTDs and entities named in the XML are not fetched
                // while it is read.
                xmlReader.XmlResolver = null;
                obj = serializer.Deserialize(xmlReader);
            }
            catch (Exception)
            {
            }
            finally
            {
                if (xmlReader != null)
                {
                    xmlReader.Close();
                }
                if (strReader != null)
                {
                    strReader.Close();
                }
            }
            return obj;
        }

    }
}
