/*
 * Fills a Word layout document with values read from a semicolon-separated data file and saves the
 * result as a new .docx. A constructor resolves the layout, the data file and the output folder.
 * Run then parses the data into placeholder/value pairs and opens the layout in a new Word
 * instance through COM interop. It replaces each bracketed placeholder in every story, including
 * text in header and footer shapes, saves under a name taken from the DIVERSE_DOK column, and
 * raises FileCreated with that path. The replacement list is the shared state: parsing fills it,
 * and both the replace loop and the output file name read it.
 */
using Dorvero.Office.Extension.Word.Library;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.Word;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;

namespace Dorvero.Office.Extension.Word
{
    public class BrevFlet
    {
        /// <summary>
        /// Placeholder/value pairs for every data record, rebuilt on each Run; its Key also names
        /// the output file.
        /// </summary>
        ReplaceWordListCollection _replaceWords;
        FileInfo _dataFile;
        FileInfo _layoutFile;
        /// <summary>
        /// Output folder; the first constructor sets it to the data file's own directory.
        /// </summary>
        DirectoryInfo _savePath;

        public static string AssemblyDirectory
        {
            get
            {
                // CodeBase is a file URI, so its path is percent-escaped; unescaping turns e.g.
                // %20 back into a space before the directory is taken.
                UriBuilder uri = new UriBuilder(Assembly.GetExecutingAssembly().CodeBase);
                return Path.GetDirectoryName(Uri.UnescapeDataString(uri.Path));
            }
        }

        [Description("Happens when a file is ready and ready to be displayed")]
        public event EventHandler<FileCreatedEventArgs> FileCreated;

        protected virtual void OnFileCreated(FileInfo file)
        {
            // Copying the delegate first means a handler removed between the null check and the
            // call cannot cause a null reference.
            EventHandler<FileCreatedEventArgs> handler = FileCreated;
            if (handler != null) handler(this, new FileCreatedEventArgs(file));
        }

        /// <summary>
        /// Finds the layout from the data file's name: first in docxPath, then in the data file's
        /// folder with a lower-cased and then an upper-cased first letter. For data\Letter.csv and
        /// layouts it tries layouts\Letter.docx, data\letter.docx, then data\Letter.docx, and
        /// throws FileNotFoundException if none exists.
        /// </summary>
        public BrevFlet(string dataFile, string docxPath)
        {           
            if (File.Exists(dataFile).Equals(false))
            {
                throw new FileNotFoundException(dataFile ?? string.Empty);
            }

            _replaceWords = new ReplaceWordListCollection();
            _dataFile = new FileInfo(dataFile);
            _savePath = new DirectoryInfo(DataFile.Directory.FullName);

            // Only the text before the first dot is kept, so "Letter.v2.csv" gives "Letter".
            string dataFileName = DataFile.Name.Split('.')[0];
            string docxFile = Path.Combine(docxPath, dataFileName + ".docx");

            int check = 0;
            string temp = dataFileName.Substring(0, 1);
            while (File.Exists(docxFile).Equals(false))
            {
                // check counts fallback attempts; after the second one the loop stops whether or
                // not a file was found.
                if (check > 1) { break; }
                if (check == 0) { temp = temp.ToLower(); }
                else { temp = temp.ToUpper(); }
                docxFile = Path.Combine(_savePath.FullName, temp + dataFileName.Substring(1) + ".docx");
                check++;
            }
            if (File.Exists(docxFile).Equals(false))
            {
                throw new FileNotFoundException(docxFile ?? string.Empty);
            }
            _layoutFile = new FileInfo(docxFile);
        }

        /// <summary>
        /// Takes all three paths explicitly and throws if the layout or data file is missing; the
        /// save folder need not exist, as SaveOutputFile creates it on demand.
        /// </summary>
        public BrevFlet(string layoutFile, string dataFile, string savePath)
        {
            if (File.Exists(layoutFile).Equals(false))
            {
                throw new FileNotFoundException(layoutFile ?? string.Empty);
            }
            if (File.Exists(dataFile).Equals(false))
            {
                throw new FileNotFoundException(dataFile ?? string.Empty);
            }

            _replaceWords = new ReplaceWordListCollection();
            _dataFile = new FileInfo(dataFile);
            _layoutFile = new FileInfo(layoutFile);
            _savePath = new DirectoryInfo(savePath);
        }

        public ReplaceWordListCollection ReplaceWords { get { return _replaceWords; } }
        public FileInfo LayoutFile { get { return _layoutFile; } }
        public FileInfo DataFile { get { return _dataFile; } }
        /// <summary>
        /// Recomputed on each access from the current Key, so it names the final file only after
        /// CreateWordLinks has filled ReplaceWords. A DIVERSE_DOK value of Invoice42 gives
        /// &lt;savePath&gt;\Invoice42.docx; with no such column or no pairs the name is dummy.docx.
        /// </summary>
        public FileInfo SaveOutputFile
        {
            get
            {
                if (_savePath.Exists == false) { _savePath.Create(); }
                if (ReplaceWords.Key == null) { return new FileInfo(Path.Combine(_savePath.FullName, "dummy.docx")); }
                return new FileInfo(Path.Combine(_savePath.FullName, ReplaceWords.Key + ".docx"));
            }
        }

        /// <summary>
        /// The order matters: the pairs must exist before replacement, and the output name derived
        /// from them is the one reported to FileCreated.
        /// </summary>
        public void Run()
        {
            CreateWordLinks();
            ReplaceWordsInFile();
            OnFileCreated(SaveOutputFile);
        }

        /// <summary>
        /// Opens the layout read-only in a new Word instance, applies every pair across all
        /// stories, and writes the result to SaveOutputFile. The finally block closes the document
        /// without saving and quits Word even when a step throws, so no Word process is left
        /// running.
        /// </summary>
        void ReplaceWordsInFile()
        {
            Microsoft.Office.Interop.Word.Application application = null;
            Microsoft.Office.Interop.Word.Document document = null;
            object missing = Missing.Value;
            object readOnly = true;
            try
            {
                application = new Microsoft.Office.Interop.Word.Application();
                Microsoft.Office.Interop.Word.Documents docs = application.Documents;
                object fileName = LayoutFile.FullName;
                object confirmConversions = missing;                  
                // The third argument of Documents.Open is ReadOnly, so true is passed there.
                object shouldRecentFilesUpdate = readOnly;
                
                object addToRecentFiles = missing;              
                
                object passwordTemplate = missing;
                
                
                
                
                
                // Latin-1 matches the encoding used to read the data file; Word applies it to
                // text-encoded files.
                object encoding = Microsoft.Office.Core.MsoEncoding.msoEncodingISO88591Latin1;
                
                document = (Microsoft.Office.Interop.Word.Document)docs.Open(ref fileName, ref confirmConversions, ref shouldRecentFilesUpdate, ref addToRecentFiles, ref passwordTemplate, ref missing, ref missing, ref missing, ref missing, ref missing, ref encoding, ref missing, ref missing, ref missing, ref missing, ref missing);

                // Pairs are applied in list order, record by record, so where records share a
                // placeholder the earlier record's value is inserted first.
                foreach (ReplaceWordList item in ReplaceWords) { FindReplaceAnywhere(application, item.From, item.To); }
                SaveFile(document);
            }
            finally
            {
                // Close and Quit go through _Document and _Application because the event
                // interfaces also declare members with those names, which makes the plain calls
                // ambiguous.
                if (document != null) { ((Microsoft.Office.Interop.Word._Document)document).Close(SaveChanges: WdSaveOptions.wdDoNotSaveChanges); }
                if (application != null) { ((Microsoft.Office.Interop.Word._Application)application).Quit(SaveChanges: WdSaveOptions.wdDoNotSaveChanges); }
            }
        }

        /// <summary>
        /// Clears the way for SaveAs2 by removing an earlier output file. If deletion throws, a
        /// message asks the user to close the file; Retry tries again, while Cancel leaves the file
        /// in place and returns.
        /// </summary>
        void DeleteOutputFile()
        {
            while (File.Exists(SaveOutputFile.FullName))
            {
                try { File.Delete(SaveOutputFile.FullName); }
                catch
                {
                    if (System.Windows.Forms.MessageBox.Show("Close: " + SaveOutputFile.FullName, "DORVERO BrevFlet", MessageBoxButtons.RetryCancel) == System.Windows.Forms.DialogResult.Retry)
                    {
                        continue;
                    }
                }
                break;
            }
        }

        void SaveFile(Microsoft.Office.Interop.Word.Document doc)
        {
            DeleteOutputFile();

            // Any save error is shown to the user and then rethrown, so Run stops before
            // FileCreated is raised.
            try
            {
                object name = SaveOutputFile.FullName;
                object fileFormat = Type.Missing;
                object lockComments = Type.Missing;
                object password = Type.Missing;
                object addToRecentFiles = Type.Missing;
                object writePassword = Type.Missing;
                object readOnlyRecommended = Type.Missing;
                object embedTruetypeFonts = Type.Missing;
                object saveNativePictureFormat = Type.Missing;
                object saveFormsData = Type.Missing;
                object saveAsAoCEL = Type.Missing;
                object encoding = Type.Missing;
                object insertLineBreaks = Type.Missing;
                object allowSubstitutions = Type.Missing;
                object lineEnding = Type.Missing;
                object addBiDiMarks = Type.Missing;
                object compatibilityMode = Type.Missing;
                doc.SaveAs2(ref name, ref fileFormat, ref lockComments, ref password, ref addToRecentFiles, ref writePassword, ref readOnlyRecommended, ref embedTruetypeFonts, ref saveNativePictureFormat, ref saveFormsData, ref saveAsAoCEL, ref encoding, ref insertLineBreaks, ref allowSubstitutions, ref lineEnding, ref addBiDiMarks, ref compatibilityMode);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
                throw;
            }
        }

        /// <summary>
        /// Rebuilds ReplaceWords from the data file. Line one is the header of placeholder names,
        /// and each later record gives one pair per header column, tagged with the record's
        /// zero-based index. An empty file throws NoLinesFoundException.
        /// </summary>
        void CreateWordLinks()
        {
            ReplaceWords.Clear();
            string[] allLines = File.ReadAllLines(DataFile.FullName, Encoding.GetEncoding("iso-8859-1"));
            if (allLines.Count() < 1) { throw new NoLinesFoundException(DataFile.FullName); }

            List<string> newLines = new List<string>() { allLines[0] };
            string tempStringLine = string.Empty;
            // A record may span lines: a line not ending in a double quote is held and prefixed,
            // joined by a carriage return, to the next line. For lines "a";"b and c" the record
            // becomes "a";"b\rc". A blank line outside such a record is skipped, and an unfinished
            // record at the end is dropped.
            for (int i = 1; i < allLines.Count(); i++)
            {
                if (tempStringLine != string.Empty)
                {
                    allLines[i] = tempStringLine + "\r" + allLines[i];
                }

                if (allLines[i].Length == 0 || allLines[i][allLines[i].Length - 1] != '\"')
                {
                    tempStringLine = allLines[i];
                    allLines[i] = string.Empty;
                    continue;
                }
                tempStringLine = string.Empty;
                newLines.Add(allLines[i]);
            }          

            // The header is split on every semicolon with no quote handling, unlike the records.
            string[] header = newLines[0].Split(';');
            for (int i = 1; i < newLines.Count; i++)
            {
                string[] line = SplitFields(newLines[i]);
                for (int x = 0; x < header.Count(); x++)
                {
                    // Missing trailing fields become empty strings, so a short record still yields
                    // one pair per column; extra fields are ignored.
                    ReplaceWords.Add(new ReplaceWordList(header[x], x < line.Length ? line[x] : string.Empty, (i-1)));
                }
            }
        }

        /// <summary>
        /// Splits on semicolons outside double quotes and keeps the quotes in the field text for
        /// ReplaceWordList to strip. "x;y";z gives "x;y" and z; a trailing semicolon adds an empty
        /// last field, and an empty line yields one empty field.
        /// </summary>
        private static string[] SplitFields(string line)
        {
            List<string> fields = new List<string>();
            StringBuilder current = new StringBuilder();
            bool inQuotes = false;
            foreach (char c in line)
            {
                if (c == '\"') { inQuotes = !inQuotes; }
                if (c == ';' && !inQuotes) { fields.Add(current.ToString()); current.Clear(); }
                else { current.Append(c); }
            }
            fields.Add(current.ToString());
            return fields.ToArray();
        }
       
        /// <summary>
        /// Replaces findMe in one story range. Values under 250 characters go through Word's
        /// Replace All, which limits the length of replacement text. Longer values take the other
        /// path: the first match is found, the range is redefined to it and its Text is
        /// overwritten, so only the first occurrence in that story changes.
        /// </summary>
        private static void SearchAndReplaceInStory(Microsoft.Office.Interop.Word.Range rngStory, object findMe, object replaceMe)
        {
            object missing = Missing.Value;
            object replace = WdReplace.wdReplaceAll;

            if (replaceMe.ToString().Length < 250)
            {
                rngStory.Find.ClearFormatting();
                rngStory.Find.Replacement.ClearFormatting();
                rngStory.Find.Text = (string)findMe;
                rngStory.Find.Wrap = WdFindWrap.wdFindContinue;
                rngStory.Find.Replacement.Text = (string)replaceMe;
                rngStory.Find.Execute(ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref replace, ref missing, ref missing, ref missing, ref missing);
            }
            else
            {
                rngStory.Find.ClearFormatting();
                rngStory.Find.Text = (string)findMe;
                rngStory.Find.Replacement.ClearFormatting();

                rngStory.Find.Wrap = WdFindWrap.wdFindStop;
                if (rngStory.Find.Execute(ref findMe, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing))
                {
                    rngStory.Text = (string)replaceMe;
                }
            }
        }

        /// <summary>
        /// Runs the replacement over every story of the active document, which is the layout just
        /// opened. Each StoryRanges entry is only the first story of its kind; NextStoryRange walks
        /// the rest, such as the headers of later sections, until it returns null. Errors from
        /// shapes or story checks are swallowed, so one failing part does not stop the others.
        /// </summary>
        static void FindReplaceAnywhere(Microsoft.Office.Interop.Word.Application app, string findText, string replaceText)
        {
            Microsoft.Office.Interop.Word.Document doc = app.ActiveDocument;
            WdStoryType headerStoryType = doc.Sections[1].Headers[WdHeaderFooterIndex.wdHeaderFooterPrimary].Range.StoryType;

            foreach (object rtContainer in doc.StoryRanges)
            {
                Microsoft.Office.Interop.Word.Range rng = (Microsoft.Office.Interop.Word.Range)rtContainer;

                do
                {
                    SearchAndReplaceInStory(rng, findText, replaceText);

                    try
                    {
                        switch (rng.StoryType)
                        {
                            case WdStoryType.wdEvenPagesFooterStory:
                            case WdStoryType.wdEvenPagesHeaderStory:
                            case WdStoryType.wdFirstPageFooterStory:
                            case WdStoryType.wdFirstPageHeaderStory:
                            case WdStoryType.wdPrimaryFooterStory:
                            case WdStoryType.wdPrimaryHeaderStory:
                                if (rng.ShapeRange.Count > 0)
                                {
                                    foreach (Microsoft.Office.Interop.Word.Shape shape in rng.ShapeRange)
                                    {
                                        try
                                        {
                                            // Shapes whose frame holds no text are skipped, and
                                            // any exception from a shape is ignored.
                                            if (shape.TextFrame.HasText != 0) { SearchAndReplaceInStory(shape.TextFrame.TextRange, findText, replaceText); }
                                        }
                                        catch { }
                                    }
                                }
                                break;
                        }
                    }
                    catch { }
                    rng = rng.NextStoryRange;
                } while (rng != null);
            }
        }
    }

    /// <summary>
    /// Raised by CreateWordLinks when the data file has no lines.
    /// </summary>
    public class NoLinesFoundException : Exception { public NoLinesFoundException(string filePath) : base("No lines found in datafile:\n" + "\"" + filePath + "\"") { } }
    /// <summary>
    /// Carries the saved output file to FileCreated handlers.
    /// </summary>
    public class FileCreatedEventArgs { public FileInfo File { get; private set; } public FileCreatedEventArgs(FileInfo file) { File = file; } }
    public class DocumentIsOpenOrInUsedEventArgs { public FileInfo File { get; private set; } public DocumentIsOpenOrInUsedEventArgs(FileInfo file) { File = file; } }
}
