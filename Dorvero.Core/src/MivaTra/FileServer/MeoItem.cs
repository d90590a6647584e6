/*
 * Wraps one line-based text file describing a mail item: the lines are read once and cached, the
 * first line gives a version, and that version decides which line holds each field (sender,
 * document type, subject, reference, body). Derived properties parse those lines, locate an
 * attachment in Folder.MerasavPath from the input file's name, and reduce the sender line to a
 * bare address. PreparedUpload moves that attachment into Folder.MeraindPath under EntryId, hands
 * it to FileServerLogic for upload, then deletes it and reports completion. A lazily built 100 ms
 * timer can instead poll until UpdateFile vanishes before reporting the same completion.
 */
using System;
using System.IO;
using System.Linq;
using System.Timers;
using Dorvero.Core.Constants;

namespace Dorvero.Core.MivaTra.FileServer
{
    public class MeoItem
    {
        public MeoItem(FileServerLogic fileServerLogic, string fullName)
        {
            Input = new FileInfo(fullName) ?? throw new ArgumentNullException("fullName");
            FileServerLogic = fileServerLogic;
        }

        private string[] _lines;
        private Timer _updateTimer;
        /// <summary>
        /// int.MinValue means not parsed yet; since the parse fallback of -1 is also negative, an
        /// unparsable header is parsed again on each access.
        /// </summary>
        private int _version = int.MinValue;
        private readonly object timerSyncRoot = new object();
        /// <summary>
        /// Empty means the body has not been assembled yet.
        /// </summary>
        private string _body = string.Empty;

        /// <summary>
        /// Created disabled, so a caller must start it; the handler reads UpdateFile, which must
        /// already be set when the timer first fires.
        /// </summary>
        public Timer UpdateTimer
        {
            get
            {
                if (_updateTimer is null)
                {
                    _updateTimer = new Timer() { Interval = 100d, Enabled = false };
                    _updateTimer.Elapsed += UpdateTimer_Elapsed;
                }

                return _updateTimer;
            }
        }

        public FileServerLogic FileServerLogic { get; }

        public FileInfo Input { get;}

        public string[] Lines
        {
            get
            {
                if (_lines is null)
                {
                    // Read once; later changes to the file are not seen by this instance.
                    _lines = File.ReadAllLines(Input.FullName, DorveroEncoding.EncodingCode);
                }

                return _lines;
            }
        }

        private int SenderEmailLineId => NewFormat == false ? 0 : 1;

        private int DocTypeNoLineId => NewFormat == false ? 1 : 2;

        private int ConcerningLineId => NewFormat == false ? 3 : 4;

        private int DocRefNumberLineId => NewFormat == false ? -1 : 5;

        private int MailBodyLineId => NewFormat == false ? 4 : 6;

        public int Version
        {
            get
            {
                if (_version < 0)
                {
                    // Takes the text after the last '=' on the first line, e.g. "x=8" gives 8,
                    // with -1 passed as the fallback.
                    _version = Functions.GetIntValue(Lines[0].Split('=').Last(), -1);
                }

                return _version;
            }
        }

        /// <summary>
        /// &amp;&amp; binds tighter than ||, so this is versions 2 to 6 inclusive, or 8.
        /// </summary>
        public bool NewFormat => Version >= 2 && Version <= 6 || Version == 8;

        public string SenderEmail => SenderEmailLineId < Lines.Length ? Lines[SenderEmailLineId] : string.Empty;

        /// <summary>
        /// Only version 8 reads the type from the first two characters of the document type line;
        /// every other version gets "30".
        /// </summary>
        public string FileTypeId => Version == 8 ? Lines[DocTypeNoLineId].Substring(0, 2) : "30";

        public string Subject => Lines[ConcerningLineId];

        public string Body
        {
            get
            {
                if (string.IsNullOrEmpty(_body))
                {
                    // Non-empty lines from the body start to the end are joined, tabs become four
                    // spaces and each line ends with a newline; blank lines are dropped.
                    for (int i = MailBodyLineId, loopTo = Lines.Length - 1; i <= loopTo; i++)
                    {
                        if (Lines[i].Length > 0)
                        {
                            _body = _body + Lines[i].Replace(Convert.ToChar(9).ToString(), "    ") + Environment.NewLine;
                        }
                    }
                }

                return _body;
            }
        }

        public FileInfo AttachedFile
        {
            get
            {
                // Drops the first five characters and swaps the extension, e.g. "ABCDEmail1.txt"
                // with "msg" becomes "mail1.msg"; Replace acts on every occurrence of the
                // extension text.
                string filename = Input.Name.Substring(5).Replace(Input.Extension, "." + AttachedExtension);
                return new FileInfo(Path.Combine(Folder.MerasavPath.FullName, filename));
            }
        }

        public FileInfo UpdateFile { get; private set; }

        public string AttachedExtension
        {
            get
            {
                string buffer = "msg";
                // In version 8 the text from index 6 of the document type line is the attachment
                // extension; otherwise "msg".
                if (Version == 8 && Lines[DocTypeNoLineId].Length > 5)
                {
                    buffer = Lines[DocTypeNoLineId].Substring(6);
                }

                return buffer;
            }
        }

        public bool AttachedIsMissing => !AttachedFile.Exists;

        /// <summary>
        /// Empty when the format has no reference line or the file is too short to contain it.
        /// </summary>
        public string RefDocument => DocRefNumberLineId < 0 ? string.Empty : Lines.Length <= DocRefNumberLineId ? string.Empty : Lines[DocRefNumberLineId];

        public bool Update => Version == 3 & !string.IsNullOrEmpty(RefDocument);

        public string FollowUpBy
        {
            get
            {
                var buffer = string.Empty;
                if (Lines[DocTypeNoLineId].Length > 5)
                {
                    buffer = Lines[DocTypeNoLineId].Substring(6);
                }

                return buffer;
            }
        }

        /// <summary>
        /// Characters at index 3 and 4 of the document type line.
        /// </summary>
        public string DocumentTypeNumber => Lines[DocTypeNoLineId].Substring(3, 2);

        /// <summary>
        /// Reads as: true if Update and NewFormat; otherwise Version 4, or Version 6 with document
        /// type 34 and not Update.
        /// </summary>
        public bool OutlookMailSent => Update && NewFormat ? true : Version == 4 || Version == 6 && Functions.GetIntValue(DocumentTypeNumber, 0) == 34 && !Update ? true : false;

        public string Email => FilterEmailAdresse(SenderEmail);

        public string EntryId { get; set; }

        public bool PreparedUpload()
        {
            // Without EntryId there is no target name, so nothing is moved.
            if (string.IsNullOrEmpty(EntryId))
                return false;
            string path = Path.Combine(Folder.MeraindPath.FullName, $"{EntryId}.{AttachedExtension}");
            try
            {
                AttachedFile.MoveTo(path);
                UpdateFile = new FileInfo(path);
            }
            catch (Exception)
            {
                // A failed move leaves UpdateFile unchanged and reports failure.
                return false;
            }

            // On a failed upload the file stays moved under its new name and false is returned.
            if (FileServerLogic.UploadFile(UpdateFile))
            {
                UpdateFile.Delete();
                FileServerLogic.OnUpLoadDone(this);
                return true;
            }

            return false;
        }

        public string GetSubject()
        {
            if (Lines.Length <= ConcerningLineId)
            {
                return string.Empty;
            }

            return GetSubject(Subject.Length);
        }

        public string GetSubject(int length)
        {
            if (Lines.Length <= ConcerningLineId)
            {
                return string.Empty;
            }

            // Cuts at length, then steps back over trailing digits so a number is not split:
            // "Order 12345" with length 8 gives "Order 12", j stops at the space (5) and "Order "
            // is returned.
            string buffer = Subject.Substring(0, Subject.Length < length ? Subject.Length : length);
            int j = 0;
            if (Subject.Length > length)
            {
                j = buffer.Length - 1;
                for (; j >= 1; j -= 1)
                {
                    if (Char.IsDigit(buffer[j]) == false)
                    {
                        break;
                    }
                }
            }
            else
            {
                length = Subject.Length;
            }

            // j is 0 when no cut was needed or every character after the first is a digit; then
            // the buffer is returned whole.
            if (j != 0)
            {
                return buffer.Substring(0, j + 1);
            }
            else
            {
                return buffer.Substring(0, length);
            }
        }

        public string GetBody()
        {
            if (Lines.Length < MailBodyLineId)
            {
                return string.Empty;
            }

            return GetBody(Body.Length);
        }

        public string GetBody(int internalLength)
        {
            if (Lines.Length < MailBodyLineId)
            {
                return string.Empty;
            }

            string bodyAll = Body;
            if (bodyAll.Length <= internalLength)
            {
                return bodyAll;
            }
            else
            {
                var resource = "<more>";
                // Keeps the result exactly internalLength long, e.g. 20 gives 14 body characters
                // plus "<more>"; internalLength must be at least 6.
                return bodyAll.Substring(0, internalLength - resource.Length) + resource;
            }
        }

        /// <summary>
        /// Ticks until the uploaded file is gone, then stops polling and reports completion once.
        /// </summary>
        private void UpdateTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            if (File.Exists(UpdateFile.FullName))
            {
                return;
            }

            _updateTimer.Stop();
            FileServerLogic.OnUpLoadDone(this);
        }

        private string FilterEmailAdresse(string adresse)
        {
            return FilterEmailAdresse(adresse, 0);
        }

        private string FilterEmailAdresse(string adresse, int offset)
        {
            int index = adresse.IndexOf('<', offset);
            if (index < 0)
            {
                index = adresse.IndexOf('(', offset);
            }

            if (index < 0)
            {
                return TrimEmailAdresse(adresse);
            }
            else
            {
                index += 1;
            }

            int j = adresse.IndexOf('>', index);
            if (j < 0)
            {
                j = adresse.IndexOf(')', index);
            }
            // Without a closing bracket the whole input is trimmed and returned.
            if (j < 0) return TrimEmailAdresse(adresse);

            string buffer = adresse.Substring(index, j - index);
            if (buffer.IndexOf('@', 0) >= 0)
            {
                return TrimEmailAdresse(buffer);
            }

            // Bracket contents without '@' are skipped and the search resumes at the closing
            // bracket.
            return FilterEmailAdresse(adresse, j);
        }

        private string TrimEmailAdresse(string adresse)
        {
            // Removes every space and single quote, keeping all other characters.
            string buffer = string.Empty;
            int loopTo = adresse.Length - 1;
            for (int i = 0; i <= loopTo; i++)
            {
                if (adresse[i] != ' ' & adresse[i] != '\'')
                {
                    buffer += adresse[i].ToString();
                }
            }

            return buffer;
        }
    }

    /// <summary>
    /// Carries one item, e.g. for completion notifications.
    /// </summary>
    public class MeoItemEventArgs
    {
        public MeoItemEventArgs(MeoItem item)
        {
            Item = item;
        }

        public MeoItem Item { get; }
    }
}
