/*
 * Loads a whole text file into memory and hands it out one logical line at a time. A newline
 * inside a double-quoted section does not end a line. The constructor reads the file and sets the
 * read position to the start, and each NextLine call continues from where the previous call
 * stopped.
 */
using System;
using System.Text;

namespace Dorvero.Office.Extension.Excel
{
    public class DataFile
    {
        int offset;
        public DataFile(string fileName)
        {
            FileName = fileName;
            Contents = System.IO.File.ReadAllText(FileName, Encoding.Default);
            offset = 0;
        }

        public string FileName { get; }
        public string Contents { get; }

        public string NextLine()
        {

            int offsetStart = offset;
            int offsetEnd = offset;
            bool inString = false;
            bool inEscape=false;
            offsetEnd = offset;
            for (; offsetEnd < Contents.Length; offsetEnd++)
            {
                if (offsetEnd > 0)
                {
                    // A quote preceded by a backslash does not toggle the quoted state; only the
                    // single character before it is checked.
                    inEscape = Contents[offsetEnd-1] == '\\';
                }

                if (inEscape.Equals(false) )
                {
                    if (Contents[offsetEnd] == '\"' && inString.Equals(false) )
                    {
                        inString = true;
                    }
                    else if (Contents[offsetEnd] == '\"' && inString.Equals(true))
                    {
                        inString = false;
                    }
                }

                if (Contents[offsetEnd] == '\n' && inString.Equals(false))
                    break;
            }
            // The returned text keeps its terminating '\n'. Once the end is reached, offset stays
            // at Contents.Length, so every further call returns an empty string.
            offset = Contents.Length < offsetEnd + 1 ? Contents.Length : offsetEnd + 1;

            return Contents.Substring(offsetStart, (offset - offsetStart));
        }
    }
}
