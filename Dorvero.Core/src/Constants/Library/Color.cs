/*
 * Holds an RGB colour built from ints or from three-digit text fields.
 */
namespace Dorvero.Core.Constants.Library
{
    public class Color
    {
        public int R { get; private set; }
        public int B { get; private set; }
        public int G { get; private set; }

        /// <summary>
        /// All zero, that is black, counts as not set.
        /// </summary>
        public bool IsSet => R > 0 || B > 0 || G > 0;

        /// <summary>
        /// Arguments come in r, b, g order, matching the property order rather than RGB.
        /// </summary>
        public Color(int r, int b, int g)
        {
            R = r;
            B = b;
            G = g;
        }

        public Color(string r, string b, string g)
        {
            R = Functions.GetColorInt(r, 0, 255);
            G = Functions.GetColorInt(g, 0, 255);
            B = Functions.GetColorInt(b, 0, 255);
        }

        public Color(string rbg)
        {
            // Left-aligned padding to nine characters keeps the Substring calls in range for short
            // input. Fields are read in R, G, B order, so 255000128 gives R 255, G 0 and B 128.
            var bb = string.Format("{0,-9}", rbg);

            R = Functions.GetColorInt(bb.Substring(0, 3), 0, 255);
            G = Functions.GetColorInt(bb.Substring(3, 3), 0, 255);
            B = Functions.GetColorInt(bb.Substring(6, 3), 0, 255);
        }
    }
}
