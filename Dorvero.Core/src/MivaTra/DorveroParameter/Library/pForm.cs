/*
 * Holds one form's layout and settings, filled from a comma-separated record whose fields are read
 * by position into the properties. MaxY and MaxX also feed LoadArea and, after parsing, WorkArea.
 * SetBounds later records start and end points, from which ActualSize computes the occupied size;
 * until both points exist, ActualSize falls back to MaxX by MaxY. DateEditType depends on the
 * first character of Language.
 */
using System.Linq;
using Dorvero.Core.Debugging;
using Dorvero.Core.MivaTra.Library;
using Dorvero.Core.Config.Library;
using Dorvero.Core.Constants;

namespace Dorvero.Core.MivaTra.DorveroParameter.Library
{
    public class pForm
    {
        public int Type { get; set; }

        public int Number { get; set; }

        public int MaxY { get; set; }

        public int MaxX { get; set; }

        public int CursorPosition { get; set; }

        public OverwriteParameter OverwriteParameter { get; set; }

        public int Switch { get; set; }

        public int Split { get; set; }

        public string Language { get; set; }

        public int Pctl { get; set; }

        public int FileSize { get; set; }

        public int DCAField { get; set; }

        public int HelpFormNumber { get; set; }

        public char Disimal { get; set; }

        public int NewForm { get; set; }

        private Log Log { get; } = Log.GetInstance();

        public Point StartAt { get; set; }

        public Point EndAt { get; set; }

        public Point LoadArea { get; private set; } = new Point();

        /// <summary>
        /// Each array index maps to one property. A short array leaves the remaining properties at
        /// their defaults, so WorkArea can end up 0 by 0.
        /// </summary>
        public pForm(string[] values)
        {
            for (int i = 0; i < values.Count(); i++)
            {
                switch (i)
                {
                    case 0:
                        Type = Functions.GetIntValue(values[i], 0);
                        break;

                    case 1:
                        Number = Functions.GetIntValue(values[i], 0);
                        break;

                    case 2:
                        MaxY = Functions.GetIntValue(values[i], 0);
                        // LoadArea is created by its initializer before the constructor body runs,
                        // so its coordinates can be written here; only indexes 2 and 3 change it.
                        LoadArea.Y = MaxY;
                        break;

                    case 3:
                        MaxX = Functions.GetIntValue(values[i], 0);
                        LoadArea.X = MaxX;
                        break;

                    case 4:
                        CursorPosition = Functions.GetIntValue(values[i], 0);
                        break;

                    case 5:
                        // The integer is cast without a range check, so a number with no named
                        // member still becomes a value of this enum.
                        OverwriteParameter = (OverwriteParameter)Functions.GetIntValue(values[i], 0);
                        break;

                    case 6:
                        Switch = Functions.GetIntValue(values[i], 0);
                        break;

                    case 7:
                        Split = Functions.GetIntValue(values[i], 0);
                        break;

                    case 8:
                        Language = values[i];
                        break;

                    case 9:
                        Pctl = Functions.GetIntValue(values[i], 0);
                        break;

                    case 10:
                        FileSize = Functions.GetIntValue(values[i], 0);
                        break;

                    case 11:
                        DCAField = Functions.GetIntValue(values[i], 0);
                        break;

                    case 12:
                        HelpFormNumber = Functions.GetIntValue(values[i], 0);
                        break;

                    case 13:
                        Disimal = Functions.GetCharSet(values[i]);
                        break;

                    case 14:
                        NewForm = Functions.GetIntValue(values[i], 0);
                        break;

                    default:
                        // Extra fields are logged through the shared Log instead of thrown, so a
                        // record longer than fifteen fields still parses.
                        Log.Message(string.Format("pForm switch({0}) is missing", i));
                        break;
                }
            }
            // WorkArea is a new Point separate from LoadArea, so changing the coordinates of one
            // leaves the other unchanged.
            WorkArea = new Point(MaxX, MaxY);
        }

        /// <summary>
        /// Splits on commas with no trimming or quoting, so a comma inside a field shifts every
        /// later field; a null value throws before the array constructor runs.
        /// </summary>
        public pForm(string value) : this(value.Split(','))
        {
        }

        /// <summary>
        /// Leaves every property at its default; WorkArea stays null, and DateEditType needs
        /// Language to be set first.
        /// </summary>
        public pForm()
        {
        }

        public Point WorkArea { get; private set; }

        public Point ActualSize
        {
            get
            {
                // If either bound is missing, the maximum size from the record is returned
                // instead.
                if (EndAt == null || StartAt == null)
                    return new Point(MaxX, MaxY);
                // The height counts both end rows, but the width adds no extra one: bounds (2,3)
                // to (10,7) give width 8 and height 5.
                int height = (EndAt.Y + 1) - StartAt.Y;
                return new Point(EndAt.X - StartAt.X, height);
            }
        }

        public string DateEditType
        {
            get
            {
                // Language must be non-empty. Only an uppercase 'D' as the first character yields
                // "D"; anything else, including 'd', yields "d".
                if (Language[0] == 'D')
                    return "D";
                return "d";
            }
        }

        /// <summary>
        /// Coordinates are stored as given and are not reordered, so an x1 below x0 gives
        /// ActualSize a negative width.
        /// </summary>
        public void SetBounds(int x0, int y0, int x1, int y1)
        {
            StartAt = new Point(x0, y0);
            EndAt = new Point(x1, y1);
        }
    }
}
