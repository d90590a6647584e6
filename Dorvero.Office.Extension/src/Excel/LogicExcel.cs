/*
 * Reads a data file line by line into rows of tab-separated cells, and supplies helpers for cell
 * names, colour codes and COM release. The constructor checks that the file exists, wraps it in a
 * DataFile and ties a new row collection to this instance. BreakDown then rebuilds Rows from
 * DataFile's lines, numbering them from 1. FileCreated is raised through OnFileCreated, which
 * subclasses may override.
 */
namespace Dorvero.Office.Extension.Excel
{
    using Microsoft.Office.Interop.Excel;
    using System;
    using System.Drawing;
    using System.IO;
    using System.Runtime.InteropServices;

    public class LogicExcel
    {
        public event EventHandler<FileEventArgs> FileCreated;
        private DataFile DataFile { get; }
        public FileInfo OutputFile { get; private set; }
        public ExcelRowCollction Rows { get; }
        public FileInfo InputFile { get; }
        /// <summary>
        /// Throws FileNotFoundException before any DataFile is created; InputFile comes from
        /// DataFile.FileName, not from the argument directly.
        /// </summary>
        public LogicExcel(string fileName)
        {
            if(!File.Exists(fileName))
            {
                throw new FileNotFoundException(fileName);
            }
            this.DataFile = new DataFile(fileName);
            this.InputFile = new FileInfo(DataFile.FileName);
            this.Rows = new ExcelRowCollction(this);
        }

        protected virtual void OnFileCreated(string path)
        {
            this.FileCreated?.Invoke(this, new FileEventArgs(path));
        }

        public void BreakDown()
        {
            // Clearing first keeps repeated calls from appending a second copy of every row.
            this.Rows.Clear();
            var index = 1;
            while (true)
            {
                var line = this.DataFile.NextLine();
                // Any null or empty result from NextLine ends the loop, not only the end of the
                // data.
                if (string.IsNullOrEmpty(line))
                {
                    break;
                }
                // Trailing CR and LF are removed so the last cell of a line carries no line break.
                this.Rows.Add(index,line.TrimEnd('\r','\n'));
                index++;
            }
        }


        /// <summary>
        /// Removes at most one copy of the char at each end. With '*', "*ab*" becomes "ab" and
        /// "**ab" becomes "*ab". A lone "*" gives charCount 0 minus index 1, clamped to 0, so an
        /// empty string.
        /// </summary>
        public string TrimStartAndEnd(string line,char @char)
        {
            if (string.IsNullOrEmpty(line))
            {
                return string.Empty;
            }
            var index = 0;
            if(line[index] == @char)
            {
                index += 1;
            }
            var charCount = line.Length;
            if (line[line.Length - 1] == @char)
            {
                charCount -= 1;
            }
            int count = charCount - index < 0 ? 0 : charCount - index;
            return line.Substring(index, count);
        }

        /// <summary>
        /// X is a 1-based column and Y the row: X=1, Y=5 gives A5. For X=28, c=27, first=27/26-1=0
        /// and last=1, giving AB5. Only one or two letters are built, so X must be from 1 to 702.
        /// </summary>
        public string CellName(System.Drawing.Point postion)
        {
            var c = postion.X - 1;
            var r = postion.Y;
            var pattern = "ABCDEFGHIJKLMNOPQRSTUVWXYZ";
            var str = string.Empty;
            if(c < pattern.Length)
            {
                str = string.Format("{0}{1}",pattern[c], r);
            }
            else
            {
                var first = c / pattern.Length - 1 < 0 ? 0 : c / pattern.Length - 1;
                var last = c % pattern.Length;
                str = string.Format("{0}{1}{2}", pattern[first], pattern[last], r);
            }
            return str;
        }

        /// <summary>
        /// Codes 0 to 9 pick a colour, with 6 to 9 being ever darker grays; any other code falls
        /// back to black.
        /// </summary>
        private System.Drawing.Color GetFontColor(int code)
        {
            if (code == 0) return System.Drawing.Color.Black;
            if (code == 1) return System.Drawing.Color.Red;
            if (code == 2) return System.Drawing.Color.Blue;
            if (code == 3) return System.Drawing.Color.Green;
            if (code == 4) return System.Drawing.Color.Gray;
            if (code == 5) return System.Drawing.Color.White;
            if (code == 6) return System.Drawing.Color.FromArgb(192, 192, 192);
            if (code == 7) return System.Drawing.Color.FromArgb(150, 150, 150);
            if (code == 8) return System.Drawing.Color.FromArgb(128, 128, 128);
            if (code == 9) return System.Drawing.Color.FromArgb(102, 102, 102);
            return System.Drawing.Color.Black;
        }

        /// <summary>
        /// Same table as GetFontColor, returned boxed as object.
        /// </summary>
        private object GetCellColor(int code)
        {
            if (code == 0) return System.Drawing.Color.Black;
            if (code == 1) return System.Drawing.Color.Red;
            if (code == 2) return System.Drawing.Color.Blue;
            if (code == 3) return System.Drawing.Color.Green;
            if (code == 4) return System.Drawing.Color.Gray;
            if (code == 5) return System.Drawing.Color.White;
            if (code == 6) return System.Drawing.Color.FromArgb(192, 192, 192);
            if (code == 7) return System.Drawing.Color.FromArgb(150, 150, 150);
            if (code == 8) return System.Drawing.Color.FromArgb(128, 128, 128);
            if (code == 9) return System.Drawing.Color.FromArgb(102, 102, 102);
            return System.Drawing.Color.Black;
        }

        private void ReleaseObject(object obj)
        {
            // A failure is rethrown as a plain Exception whose message holds the original
            // exception text; GC.Collect in finally runs either way.
            try
            {
                Marshal.ReleaseComObject(obj);
                obj = null;
            }
            catch (Exception ex)
            {
                obj = null;
                throw new Exception("Exception Occured while releasing object " + ex.ToString());
            }
            finally
            {
                GC.Collect();
            }
        }

    }
}
