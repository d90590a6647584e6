/*
 * Stand-in for Microsoft Word's object model (Microsoft.Office.Interop.Word): Documents.Open reads a
 * .docx into memory through DocumentFormat.OpenXml and keeps it as the text of its paragraphs, story
 * by story: the body, its text frames, and the headers and footers (whose text boxes are their
 * ShapeRange). Find searches and replaces that text (case-insensitive, formatting is not looked at),
 * or leaves the range on the first match, whose Text can then be set;
 * SaveAs2 writes the document as a .docx. Only the members BrevFlet calls; Word itself is not rebuilt.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;

namespace Microsoft.Office.Interop.Word
{
    /// <summary>
    /// Reads a .docx into memory once and keeps every later change there until SaveAs2, or Close
    /// with true, writes the package to FullName. The Document constructor collects each story as a
    /// Range and links the ranges of one story type through NextStoryRange. Find.Execute walks a
    /// range's paragraphs as lists of Text runs and searches their joined text. Range.Splice puts
    /// each replacement into the run where the match starts and cuts the matched characters from
    /// the runs that follow.
    /// </summary>
    public enum WdReplace { wdReplaceNone, wdReplaceOne, wdReplaceAll }
    public enum WdFindWrap { wdFindStop, wdFindContinue }
    public enum WdSaveOptions { wdDoNotSaveChanges }
    public enum WdHeaderFooterIndex { wdHeaderFooterPrimary, wdHeaderFooterFirstPage, wdHeaderFooterEvenPages }
    public enum WdStoryType
    {
        wdMainTextStory, wdTextFrameStory, wdPrimaryHeaderStory, wdFirstPageHeaderStory, wdEvenPagesHeaderStory,
        wdPrimaryFooterStory, wdFirstPageFooterStory, wdEvenPagesFooterStory
    }

    public interface _Application
    {
        void Quit(object SaveChanges = null);
    }

    public interface _Document
    {
        void Close(object SaveChanges = null);
    }

    public class Application : _Application
    {
        public Application()
        {
            Documents = new Documents(this);
        }

        public Documents Documents { get; }
        public Document ActiveDocument => Documents.Last();

        public void Quit(object SaveChanges = null)
        {
            foreach (Document document in Documents.ToList())
                document.Close(SaveChanges);
        }
    }

    public class Documents : List<Document>
    {
        private readonly Application application;

        internal Documents(Application application) { this.application = application; }

        public Document Open(ref object FileName, ref object ConfirmConversions, ref object ReadOnly, ref object AddToRecentFiles,
            ref object PasswordTemplate, ref object option6, ref object option7, ref object option8, ref object option9,
            ref object option10, ref object Encoding, ref object option12, ref object option13, ref object option14,
            ref object option15, ref object option16)
        {
            // Only FileName and ReadOnly are used, and the file is copied into a memory stream, so
            // unlike Word nothing reaches the file unless the document is saved.
            Document document = new Document(application, (string)FileName, ReadOnly is bool readOnly && readOnly);
            Add(document);
            return document;
        }
    }

    public class Document : _Document
    {
        private readonly MemoryStream stream = new MemoryStream();
        private readonly WordprocessingDocument package;
        private bool readOnly;
        internal readonly List<Range> Stories = new List<Range>();

        internal Document(Application application, string fileName, bool readOnly)
        {
            Application = application;
            FullName = fileName;
            this.readOnly = readOnly;
            byte[] bytes = File.ReadAllBytes(fileName);
            stream.Write(bytes, 0, bytes.Length);
            package = WordprocessingDocument.Open(stream, true);

            MainDocumentPart main = package.MainDocumentPart;
            Stories.Add(new Range(this, main.Document.Body, WdStoryType.wdMainTextStory));
            Stories.AddRange(Range.TextBoxes(main.Document.Body).Select(box => new Range(this, box, WdStoryType.wdTextFrameStory)));
            foreach (SectionProperties section in main.Document.Body.Descendants<SectionProperties>())
            {
                foreach (HeaderReference header in section.Elements<HeaderReference>())
                    Stories.Add(new Range(this, ((HeaderPart)main.GetPartById(header.Id)).Header,
                        header.Type?.Value == HeaderFooterValues.First ? WdStoryType.wdFirstPageHeaderStory
                        : header.Type?.Value == HeaderFooterValues.Even ? WdStoryType.wdEvenPagesHeaderStory : WdStoryType.wdPrimaryHeaderStory));
                foreach (FooterReference footer in section.Elements<FooterReference>())
                    Stories.Add(new Range(this, ((FooterPart)main.GetPartById(footer.Id)).Footer,
                        footer.Type?.Value == HeaderFooterValues.First ? WdStoryType.wdFirstPageFooterStory
                        : footer.Type?.Value == HeaderFooterValues.Even ? WdStoryType.wdEvenPagesFooterStory : WdStoryType.wdPrimaryFooterStory));
            }
            foreach (IGrouping<WdStoryType, Range> stories in Stories.GroupBy(s => s.StoryType))
            {
                Range[] chain = stories.ToArray();
                for (int i = 1; i < chain.Length; i++)
                    chain[i - 1].NextStoryRange = chain[i];
            }
        }

        public Application Application { get; }
        public string FullName { get; private set; }

        /// <summary>The first range of each kind of story; NextStoryRange leads to the others of that kind.</summary>
        public IEnumerable StoryRanges => Stories.GroupBy(s => s.StoryType).Select(g => g.First()).ToList();

        public Sections Sections => new Sections(this);

        /// <summary>
        /// FileFormat and the other options are ignored and a .docx package is always written,
        /// unlike Word, which saves in the format FileFormat names.
        /// </summary>
        public void SaveAs2(ref object FileName, ref object FileFormat, ref object LockComments, ref object Password,
            ref object AddToRecentFiles, ref object WritePassword, ref object ReadOnlyRecommended, ref object EmbedTrueTypeFonts,
            ref object SaveNativePictureFormat, ref object SaveFormsData, ref object SaveAsAOCELetter, ref object Encoding,
            ref object InsertLineBreaks, ref object AllowSubstitutions, ref object LineEnding, ref object AddBiDiMarks,
            ref object CompatibilityMode)
        {
            FullName = (string)FileName;
            readOnly = false;
            package.Clone(FullName).Dispose();
        }

        public void Close(object SaveChanges = null)
        {
            // Only a bool true saves; a WdSaveOptions value or no argument closes without saving,
            // whereas Word given no argument may ask the user.
            if (SaveChanges is bool save && save && !readOnly)
                package.Clone(FullName).Dispose();
            package.Dispose();
            Application.Documents.Remove(this);
        }
    }

    public class Sections
    {
        private readonly Document document;

        internal Sections(Document document) { this.document = document; }

        /// <summary>The document is taken as one section.</summary>
        public Section this[int Index] => new Section(document);
    }

    public class Section
    {
        internal Section(Document document) { Headers = new HeadersFooters(document); }

        public HeadersFooters Headers { get; }
    }

    public class HeadersFooters
    {
        private readonly Document document;

        internal HeadersFooters(Document document) { this.document = document; }

        public HeaderFooter this[WdHeaderFooterIndex Index]
        {
            get
            {
                WdStoryType type = Index == WdHeaderFooterIndex.wdHeaderFooterFirstPage ? WdStoryType.wdFirstPageHeaderStory
                    : Index == WdHeaderFooterIndex.wdHeaderFooterEvenPages ? WdStoryType.wdEvenPagesHeaderStory : WdStoryType.wdPrimaryHeaderStory;
                return new HeaderFooter(document.Stories.FirstOrDefault(s => s.StoryType == type) ?? new Range(document, null, type));
            }
        }
    }

    public class HeaderFooter
    {
        internal HeaderFooter(Range range) { Range = range; }

        public Range Range { get; }
    }

    public class Range
    {
        private readonly OpenXmlElement root;
        private readonly Document document;

        internal Range(Document document, OpenXmlElement root, WdStoryType storyType)
        {
            this.document = document;
            this.root = root;
            StoryType = storyType;
            Find = new Find(this);
        }

        public Application Application => document.Application;
        public WdStoryType StoryType { get; }
        public Find Find { get; }
        public Range NextStoryRange { get; internal set; }
        /// <summary>The text of the match that Find left this range on; setting it replaces that match.</summary>
        public string Text
        {
            // Outside a Find match this gives an empty string, unlike Word, where the Text of a
            // story range is the story's whole text.
            get { return match == null ? string.Empty : Joined(match).Substring(matchAt, matchLength); }
            set
            {
                if (match == null)
                    return;
                Splice(match, matchAt, matchLength, value ?? string.Empty);
                matchLength = (value ?? string.Empty).Length;
            }
        }

        private List<Text> match;
        private int matchAt;
        private int matchLength;

        internal void Match(List<Text> paragraph, int at, int length)
        {
            match = paragraph;
            matchAt = at;
            matchLength = length;
        }

        public ShapeRange ShapeRange => new ShapeRange(TextBoxes(root).Select(box => new Shape(new Range(document, box, WdStoryType.wdTextFrameStory))));

        /// <summary>The text pieces of each paragraph of this story; those of its text boxes belong to the boxes.</summary>
        internal IEnumerable<List<Text>> Paragraphs => root == null ? Enumerable.Empty<List<Text>>() :
            root.Descendants<Paragraph>().Where(p => p.Ancestors<TextBoxContent>().FirstOrDefault() == root as TextBoxContent)
                .Select(p => p.Descendants<Text>().Where(t => t.Ancestors<Paragraph>().First() == p).ToList()).ToList();

        internal static IEnumerable<TextBoxContent> TextBoxes(OpenXmlElement root) => root == null ? Enumerable.Empty<TextBoxContent>() :
            root.Descendants<TextBoxContent>().Where(box => box.Ancestors<TextBoxContent>().FirstOrDefault() == root as TextBoxContent).ToList();

        internal static string Joined(List<Text> texts) => string.Concat(texts.Select(t => t.Text));

        /// <summary>Replaces length characters at position at of a paragraph's text with the given text.</summary>
        internal static void Splice(List<Text> texts, int at, int length, string with)
        {
            int position = 0;
            bool placed = false;
            foreach (Text text in texts)
            {
                string value = text.Text;
                int end = position + value.Length;
                bool here = !placed && at >= position && (at < end || text == texts.Last());
                string before = value.Substring(0, System.Math.Min(System.Math.Max(at - position, 0), value.Length));
                string after = value.Substring(System.Math.Min(System.Math.Max(at + length - position, 0), value.Length));
                if (here || before.Length + after.Length != value.Length)
                {
                    text.Text = before + (here ? with : string.Empty) + after;
                    text.Space = SpaceProcessingModeValues.Preserve;
                }
                placed |= here;
                position = end;
            }
        }
    }

    public class ShapeRange : List<Shape>
    {
        internal ShapeRange(IEnumerable<Shape> shapes) : base(shapes) { }
    }

    public class Shape
    {
        internal Shape(Range range) { TextFrame = new TextFrame(range); }

        public TextFrame TextFrame { get; }
    }

    public class TextFrame
    {
        internal TextFrame(Range range) { TextRange = range; }

        public Range TextRange { get; }
        public int HasText => TextRange.Paragraphs.Any(p => Range.Joined(p).Length > 0) ? -1 : 0;
    }

    public class Replacement
    {
        public string Text { get; set; }
        public void ClearFormatting() { }
    }

    public class Find
    {
        private readonly Range range;

        internal Find(Range range)
        {
            this.range = range;
        }

        public string Text { get; set; }
        public WdFindWrap Wrap { get; set; }
        public Replacement Replacement { get; } = new Replacement();

        /// <summary>Formatting is not kept, so there is none to clear.</summary>
        public void ClearFormatting() { }

        /// <summary>
        /// Finds FindText (else Text) in the range. It replaces the first or every match by ReplaceWith
        /// (else Replacement.Text) as Replace says; with no replacing, the range is left on the first match.
        /// </summary>
        public bool Execute(ref object FindText, ref object MatchCase, ref object MatchWholeWord, ref object MatchWildcards,
            ref object MatchSoundsLike, ref object MatchAllWordForms, ref object Forward, ref object Wrap, ref object Format,
            ref object ReplaceWith, ref object Replace, ref object MatchKashida, ref object MatchDiacritics,
            ref object MatchAlefHamza, ref object MatchControl)
        {
            // MatchCase, MatchWholeWord, MatchWildcards, Forward, Wrap and Format are ignored and
            // the search is always case-insensitive, unlike Word, which honours them.
            string find = FindText as string ?? Text;
            if (string.IsNullOrEmpty(find))
                return false;
            string with = ReplaceWith as string ?? Replacement.Text ?? string.Empty;
            WdReplace mode = Replace is WdReplace replace ? replace : WdReplace.wdReplaceNone;
            bool found = false;
            foreach (List<Text> paragraph in range.Paragraphs)
            {
                for (int at = Index(paragraph, find, 0); at >= 0; at = Index(paragraph, find, at + with.Length))
                {
                    found = true;
                    if (mode == WdReplace.wdReplaceNone)
                    {
                        range.Match(paragraph, at, find.Length);
                        return true;
                    }
                    Range.Splice(paragraph, at, find.Length, with);
                    if (mode == WdReplace.wdReplaceOne)
                        return true;
                }
            }
            return found;
        }

        internal static int Index(List<Text> paragraph, string find, int from) =>
            Range.Joined(paragraph).IndexOf(find, from, System.StringComparison.OrdinalIgnoreCase);
    }
}
