/*
 * Supplies the shared color palette for the UI and the helpers that build those colors. Every
 * property except InputBorder is read-only and computes a fresh Color on each access. Several
 * properties derive from others (HighLight, Grid, GrayOut, CalendarBackgrund), so changing one
 * base color also changes the colors built on it. Combine and FromHex are extension methods that
 * the palette itself uses, and the GetColor overloads turn component triples or a scaling factor
 * into colors.
 */
using System;
using System.Drawing;
using System.Globalization;
using Dorvero.Core.Constants;

namespace Dorvero.Core.Config
{
    public static class Styles
    {
        public static Color InputBorder { get; set; } = Color.LightGray;

        public static Color Grid
        {
            get { return GetColor(192, 192, 192); }
        }

        public static Color DarkGrid
        {
            get { return GetColor(92, 92, 92); }
        }

        public static Color Backgrund
        {
            get { return GetColor(51, 153, 102); }
        }

        public static Color LightBackgrund
        {
            get { return GetColor(235, 235, 235); }
        }

        public static Color StatusBackgrund
        {
            get { return GetColor(192, 192, 192); }
        }

        public static Color CalendarBackgrund
        {
            get { return Color.White; }
        }

        public static Color Booked
        {
            get { return GetColor(178, 229, 194); }
        }

        public static Color BankHoliday
        {
            get { return GetColor(224, 224, 224); }
        }

        public static Color HighLight
        {
            get { return GetColor(188, 239, 204); }
        }

        public static Color Selected
        {
            get { return GetColor(205, 247, 230); }
        }

        public static Color GrayOut
        {
            get { return GetColor(224, 224, 224); }
        }

        public static Color ForeColor
        {
            get { return Color.Black; }
        }

        public static Color InvertForeColor
        {
            get { return Color.White; }
        }

        public static Color DayBackground
        {
            get { return Color.White; }
        }

        public static Color DayBackgroundSelected
        {
            get { return HighLight; }
        }

        public static Color DayBackgroundUserSelected
        {
            get { return Color.LightBlue.Combine(Color.Gray); }
        }

        public static Color TimeUnitBackground
        {
            // FromHex parses "#f1f3f4" into red 241, green 243 and blue 244.
            get { return "#f1f3f4".FromHex(); }
        }

        public static Color TimeUnitSelectedBackground
        {
            get { return HighLight; }
        }

        public static Color TimeUnitHighlightedBackground
        {
            get { return CalendarBackgrund; }
        }

        public static Color TimeUnitBorderDark
        {
            // Averages 192 and 224 on each channel, giving (208, 208, 208).
            get { return Grid.Combine(GrayOut); }
        }

        public static Color TimeUnitBorderLight
        {
            get { return Grid; }
        }

        public static Color DayTopSelectedBackground
        {
            get { return HighLight; }
        }

        public static Color DayTopBackground
        {
            get { return Color.LightGray; }
        }

        public static Color DayTopSelectedBorder
        {
            get { return Grid.Combine(GrayOut); }
        }

        public static Color DayTopBorder
        {
            get { return Grid; }
        }

        public static Color ItemSelectedBackground
        {
            get { return "#C0D3EA".FromHex(); }
        }

        public static Color ItemBackground
        {
            get { return "#55637F".FromHex(); }
        }

        public static Color ItemBorder
        {
            get { return "#3E4960".FromHex(); }
        }

        public static Color ItemSelectedBorder
        {
            get { return Color.Black; }
        }

        public static Color ItemShadow
        {
            // Black at alpha 50 out of 255, so it draws as a translucent shadow.
            get { return Color.FromArgb(50, Color.Black); }
        }

        public static Color DayOverflowSelectedBackground
        {
            get { return Color.Orange; }
        }

        public static Color DayOverflowBackground
        {
            get { return Color.LightGray; }
        }

        public static Color DayOverflowBorder
        {
            get { return Color.White; }
        }

        public static Color SqlSelectedColor
        {
            get { return Color.HotPink; }
        }

        public static Color NoteBackGroundColor
        {
            get { return Color.Green; }
        }

        public static Color ErrorBackGroundColor
        {
            get { return "#500000".FromHex(); }
        }

        /// <summary>
        /// Averages each RGB channel with integer division, which rounds down. The result is always
        /// fully opaque because the alpha values are not used.
        /// </summary>
        public static Color Combine(this Color c1, Color c2)
        {
            return Color.FromArgb((c1.R + c2.R) / 2, (c1.G + c2.G) / 2, (c1.B + c2.B) / 2);
        }

        /// <summary>
        /// Accepts six hex digits with or without a leading #. Any other length throws, and non-hex
        /// characters make int.Parse throw a FormatException. Alpha is always 255.
        /// </summary>
        public static Color FromHex(this string hex)
        {
            if (hex.StartsWith("#"))
                hex = hex.Substring(1);

            if (hex.Length != 6)
                throw (new Exception("Color not valid"));

            return Color.FromArgb(
                int.Parse(hex.Substring(0, 2), NumberStyles.HexNumber),
                int.Parse(hex.Substring(2, 2), NumberStyles.HexNumber),
                int.Parse(hex.Substring(4, 2), NumberStyles.HexNumber));
        }

        /// <summary>
        /// The second argument becomes blue and the third green, because they are passed to
        /// FromArgb as (R, G, B): Backgrund's (51, 153, 102) produces red 51, green 102 and blue
        /// 153. A sum of zero returns Color.Empty rather than black.
        /// </summary>
        public static Color GetColor(int R, int B, int G)
        {
            if (R + B + G == 0)
                return Color.Empty;

            return Color.FromArgb(R, G, B);
        }

        /// <summary>
        /// Uses the same argument order as the integer overload, with each string converted through
        /// Functions.GetColorInt with bounds 0 and 255. When all three results are 0, the result is
        /// Teal rather than black or Empty.
        /// </summary>
        public static Color GetColor(string R, string B, string G)
        {
            int r = Functions.GetColorInt(R, 0, 255);
            int b = Functions.GetColorInt(B, 0, 255);
            int g = Functions.GetColorInt(G, 0, 255);

            if (r + b + g == 0)
                return Color.Teal;

            return Color.FromArgb(r, g, b);
        }

        /// <summary>
        /// Scales each channel by factor and keeps alpha. A channel that would pass 255 is scaled
        /// by 2 - factor instead and then capped at 255: with R = 200 and factor 1.5, 300 is too
        /// large, so R becomes 100.
        /// </summary>
        public static Color GetColor(Color c1, float factor)
        {
            int A = c1.A;
            int R = (int)(c1.R * factor);
            if (R > 255) R = (int)(c1.R * (2 - factor));
            if (R > 255) R = 255;

            int G = (int)(c1.G * factor);
            if (G > 255) G = (int)(c1.G * (2 - factor));
            if (G > 255) G = 255;

            int B = (int)(c1.B * factor);
            if (B > 255) B = (int)(c1.B * (2 - factor));
            if (B > 255) B = 255;

            return Color.FromArgb(A, R, G, B);
        }
    }
}
