using System;
using System.Linq;
using Dorvero.Core.Constants;
using Dorvero.Core.Config;
using System.IO;
using System.Timers;

namespace Dorvero.Core.MivaTra.FileServer
{
    /// <summary>
    /// Element modtaget via FileServeren
    /// </summary>
    public class MeoItem
    {
        /// <summary>
        /// Read from disk on first access to Lines and then kept for the item's lifetime, so later
        /// edits to the input file are never seen.
        /// </summary>
        private string[] _lines = null;
        /// <summary>
        /// int.MinValue marks "not read yet"; Version then caches the parsed value, but a parsed -1
        /// stays negative and is parsed again on every access.
        /// </summary>
        private int _version = int.MinValue;
        private Timer _updateTimer = null;
        private readonly object timerSyncRoot = new Object();
        private string _body = string.Empty;


        /// <summary>
        /// Initialiser en ny instance af klassen.
        /// </summary>
        /// <param name="fullName"></param>
        public MeoItem(FileServerLogic fileServerLogic, string fullName)
        {
            Input = new FileInfo(fullName ?? throw new ArgumentNullException("fullName"));
            FileServerLogic = fileServerLogic;
        }

        /// <summary>
        /// Timer til opdatering af eksisterede dokumenter
        /// </summary>
        public Timer UpdateTimer
        {
            get
            {
                if (_updateTimer == null)
                {
                    // Created lazily and disabled; it runs only once a caller enables it, then
                    // polls every 100 ms.
                    _updateTimer = new Timer
                    {
                        Interval = 100,
                        Enabled = false
                    };
                    _updateTimer.Elapsed += UpdateTimer_Elapsed;
                }
                return _updateTimer;
            }
        }

        /// <summary>
        /// Initialiseret instance af FileServerLogic
        /// </summary>
        public FileServerLogic FileServerLogic { get; }

        /// <summary>
        /// Den originale fil som er modtaget via FileServeren, den er unddraget Merasavs kontrol
        /// dans understøttes at opdatere den med ny info.
        /// </summary>
        public FileInfo Input { get; }

        /// <summary>
        /// Linierne i filen
        /// </summary>
        public string[] Lines
        {
            get
            {
                // Throws if the input file is gone or locked; every line-based property depends on
                // this read.
                if (_lines == null) _lines = File.ReadAllLines(Input.FullName, DorveroEncoding.EncodingCode);
                return _lines;
            }
        }

        /// <summary>
        /// Offset på linien med email
        /// </summary>
        private int SenderEmailLineId => NewFormat ? 1 : 0;

        /// <summary>
        /// Offset på linien med dokumenttypenummer
        /// </summary>
        private int DocTypeNoLineId => NewFormat ? 2 : 1;

        /// <summary>
        /// Offset på linien med emnet
        /// </summary>
        private int ConcerningLineId => NewFormat ? 4 : 3;

        /// <summary>
        /// Linje hvor det relaterede dokument, hvis det er en VS-update henvises til
        /// </summary>
        private int DocRefNumberLineId => NewFormat ? 5 : -1;

        /// <summary>
        /// Offset på start af mailtekst
        /// </summary>
        private int MailBodyLineId => NewFormat ? 6 : 4;

        /// <summary>
        /// Version, enten kommer den fra parametrene, eller den lokale MeoItem fil, VS altid.
        /// </summary>
        public int Version
        {
            get
            {
                // Takes the text after the last '=' on the first line, so "version=3" gives 3;
                // text that is not a number gives -1, which makes NewFormat false.
                if (_version < 0) _version = Functions.GetIntValue(Lines[0].Split('=').Last(), -1);
                return _version;
            }
        }

        /// <summary>
        /// Det nye format, gældende for 0.0.2.0 og nye
        /// </summary>
        public bool NewFormat => (Version >= 2 && Version <= 6) || Version == 8;

        /// <summary>
        /// Senderens emailadresse, hvis den ikke er forhåndsinformeret er den tom.
        /// </summary>
        public string SenderEmail => SenderEmailLineId >= Lines.Length ? string.Empty : Lines[SenderEmailLineId];

        /// <summary>
        /// Dokumenttypenummeret af sendte document
        /// </summary>
        public string FileTypeId
        {
            get
            {
                // Only version 8 takes its type from the first two characters of the doc-type
                // line; this throws if that line is shorter than two characters.
                if (Version == 8) return Lines[DocTypeNoLineId].Substring(0, 2);
                return "30"; // 30 Mail
            }
        }

        /// <summary>
        /// Emnelinien
        /// </summary>
        public string Subject => Lines[ConcerningLineId];

        /// <summary>
        /// Den originale fil's indhold som tekststring.
        /// </summary>
        public string Body
        {
            get
            {
                // A body that is still empty is rebuilt on each call, so a header with no body
                // lines is re-scanned every time.
                if (string.IsNullOrEmpty(_body))
                {
                    for (int id = MailBodyLineId; id < Lines.Length; id++)
                    {
                        // Empty lines are dropped, so blank paragraph breaks in the mail text are
                        // lost.
                        if (Lines[id].Length == 0) continue;
                        // A tab (char 9) becomes four spaces.
                        _body += Lines[id].Replace(Convert.ToChar(9).ToString(), "    ") + Environment.NewLine;
                    }
                }
                return _body;
            }
        }

        /// <summary>
        /// Den tilhørende fil som den fuldstændige email er gemt i.
        /// </summary>
        public FileInfo AttachedFile
        {
            get
            {
                // Drops the first five characters of the header name and swaps the extension; for
                // example "ABCDEcase1.txt" becomes "case1.msg". Replace changes every occurrence
                // of the extension text, not only the last one.
                string attachedFileName = Input.Name.Substring(5).Replace(Input.Extension, "." + AttachedExtension);
                return new FileInfo(Path.Combine(Folder.MerasavPath.FullName, attachedFileName));
            }
        }

        /// <summary>
        /// Used in if updating modified file.
        /// </summary>
        public FileInfo UpdateFile { get; private set; }

        /// <summary>
        /// Extensionen på den vedhæftede fil
        /// </summary>
        public string AttachedExtension
        {
            get
            {
                string attachedExtension = "msg";
                // Text from index 6 on replaces "msg"; a line exactly six characters long gives an
                // empty extension.
                if (Version == 8 && Lines[DocTypeNoLineId].Length > 5) attachedExtension = Lines[DocTypeNoLineId].Substring(6);
                return attachedExtension;
            }
        }

        /// <summary>
        /// Den vedhæftede fil findes ikke, enten havde der ingen filer, eller der er ikke fundet nogen.
        /// </summary>
        public bool AttachedIsMissing => !AttachedFile.Exists;

        /// <summary>
        /// Hvis det er en opdatering er refernecen til det dokument der opdateres, kan være tom.
        /// </summary>
        public string RefDocument => DocRefNumberLineId >= 0 && Lines.Length > DocRefNumberLineId ? Lines[DocRefNumberLineId] : string.Empty;
        
        /// <summary>
        /// Dokumentet er en opdatering, VS skal søge efter det aktuelle i den forrige dag eller to indtil det er fundet.
        /// </summary>
        public bool Update => Version == 3 && !string.IsNullOrEmpty(RefDocument);

        /// <summary>
        /// Email som bruges til påskrift p0 sagen
        /// </summary>
        public string FollowUpBy
        {
            get
            {
                string followUpBy = string.Empty;
                // Reads the same slice from index 6 as AttachedExtension, so for version 8 both
                // return the same text.
                if (Lines[DocTypeNoLineId].Length > 5) followUpBy = Lines[DocTypeNoLineId].Substring(6);
                return followUpBy;
            }
        }

        /// <summary>
        /// Dokumentets dokumenttype
        /// </summary>
        public string DocumentTypeNumber => Lines[DocTypeNoLineId].Substring(3, 2);

        /// <summary>
        /// Hvis VS har processeret en uploadet mail, og kan resulteret i et mail initieret fra VS burde den sende
        /// en til de identificeret deltagere Doc Txt og Dok 34.
        /// </summary>
        public bool OutlookMailSent => (Update && NewFormat) || ((Version == 4 || (Version == 6 && Functions.GetIntValue(DocumentTypeNumber, 0) == 34)) && !Update);

        /// <summary>
        /// Emailadressen i SenderEmail uden del i navn, og med korrekt dansk UTF-8 tegnsæt
        /// </summary>
        public string Email
        {
            get
            {
                return FilterEmailAdresse(SenderEmail);
            }
        }

        /// <summary>
        /// Den genvundne EntryId af den corresponderende sag i Outlook
        /// </summary>
        public string EntryId { get; set; }

        #region METHODS
        /// <summary>
        /// Forvaltertå upload af en fil, som i første omgang flytter den vedhæftet fil til UploadFile
        /// </summary>
        /// <returns>Result</returns>
        public bool PreparedUpload()
        {
            // Without an EntryId there is no target name, so the upload is not attempted.
            if (string.IsNullOrEmpty(EntryId)) return false;
            string updateFileName = Path.Combine(Folder.MeraindPath.FullName, EntryId + "." + AttachedExtension);
            // Move the attached file
            try
            {
                // A failed move leaves the attached file in place, and returning false lets the
                // caller try again later.
                AttachedFile.MoveTo(updateFileName);
                UpdateFile = new FileInfo(updateFileName);
            }
            catch (Exception)
            {
                // Wait and try again.
                return false;
            }
            // The local copy is deleted and completion is raised only after a successful upload;
            // on failure the moved file stays in the MeraindPath folder.
            if (FileServerLogic.UploadFile(UpdateFile))
            {
                UpdateFile.Delete();
                FileServerLogic.OnUpLoadDone(this);
                return true;
            }
            else return false;
        }

        /// <summary>
        /// Henter emnelinien i 100 karaktere, dog kun tekstteksten sorteringsmarkører fjernes.
        /// </summary>
        /// <returns></returns>
        public string GetSubject()
        {
            if (Lines.Length <= ConcerningLineId) return string.Empty;
            return GetSubject(Subject.Length);
        }

        /// <summary>
        /// Henter emnelinien i 100 karaktere, dog kun tekstteksten sorteringsmarkører fjernes.
        /// </summary>
        /// <returns></returns>
        public string GetSubject(int length)
        {
            if (Lines.Length <= ConcerningLineId) return string.Empty;
            // Cuts the subject to at most length characters.
            string subject = Subject.Substring(0, Subject.Length < length ? Subject.Length : length);
            int lastDigit = 0;
            // When the subject was cut, trailing digits are removed so a number is not left half
            // cut. For example, with length 7, "Case 12345" becomes "Case 12" and then "Case ".
            if (Subject.Length > length)
            {
                for (lastDigit = subject.Length - 1; lastDigit > 0; lastDigit--)
                {
                    if (!Char.IsDigit(subject[lastDigit])) break;
                }
            }
            else
                length = Subject.Length;
            // lastDigit is 0 when nothing was cut or when the cut text is all digits; the plain
            // cut result is then returned.
            return lastDigit == 0 ? subject.Substring(0, length) : subject.Substring(0, lastDigit + 1);
        }

        /// <summary>
        /// Tekst i teksten, sorteringsmarkørerne fjernes.
        /// </summary>
        /// <returns></returns>
        public string GetBody()
        {
            // Lines.Length equal to MailBodyLineId still passes this check, and Body is then
            // empty.
            if (Lines.Length < MailBodyLineId) return string.Empty;
            return GetBody(Body.Length);
        }

        /// <summary>
        /// Tekst i teksten, sorteringsmarkørerne fjernes.
        /// </summary>
        /// <param name="internalLength">Max længde</param>
        /// <returns></returns>
        public string GetBody(int internalLength)
        {
            if (Lines.Length < MailBodyLineId) return string.Empty;
            string bodyText = Body;
            // A body no longer than the limit is returned whole; a longer one is cut so that, with
            // "<more>" added, it is exactly internalLength long. internalLength must be at least
            // 6, or Substring throws.
            if (bodyText.Length <= internalLength) return bodyText;
            const string MEDIUM_STRING = "<more>";
            return bodyText.Substring(0, internalLength - MEDIUM_STRING.Length) + MEDIUM_STRING;
        }
        #endregion
        #region EVENTS

        private void UpdateTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // The timer keeps ticking until the update file has disappeared, and only then reports
            // completion.
            if (File.Exists(UpdateFile.FullName)) return;
            UpdateTimer.Stop();
            FileServerLogic.OnUpLoadDone(this); // Updated succesfull.
        }
        #endregion
        /// <summary>
        /// Trimmer overflødig adresser i email, det kan være for eksempel &lt; eller &gt;.
        /// Der forekommer flere linier i filen, derfor skal Emaildressen vælges, som er reeltmente.
        /// Kører i en wile løkke indtil den er gennemsøgt hele.
        /// </summary>
        /// <param name="adresse">Den fulde adresse som er angegivet i rapporteringen.</param>
        /// <returns>Emailaddressen til brug i VS, ellers returneres adressen som modtaget.</returns>
        private string FilterEmailAdresse(string adresse) => FilterEmailAdresse(adresse, 0);

        /// <summary>
        /// Metoden understøtter rekursion til at finde den korrekte emailadresse.
        /// </summary>
        /// <param name="adresse"></param>
        /// <param name="offset"></param>
        /// <returns></returns>
        private string FilterEmailAdresse(string adresse, int offset)
        {
            // A '<' bracket is preferred over '('; with neither, the whole string is trimmed.
            int i = adresse.IndexOf('<', offset);
            if (i < 0) i = adresse.IndexOf('(', offset);
            if (i < 0) return TrimEmailAdresse(adresse);
            i++;
            int i1_ = adresse.IndexOf('>', i);
            if (i1_ < 0) i1_ = adresse.IndexOf(')', i);
            // Without a closing '>' or ')', the whole string is trimmed.
            if (i1_ < 0) return TrimEmailAdresse(adresse);
            string adr = adresse.Substring(i, i1_ - i);
            int i2 = adr.IndexOf('@', 0);
            if (i2 >= 0) return TrimEmailAdresse(adr);
            else return FilterEmailAdresse(adresse, i1_);
        }

        /// <summary>
        /// Beskærer en adresse for tegn som ikke passer ind i sammenhængen.
        /// </summary>
        /// <param name="adresse">Evt beskåret adresse</param>
        /// <returns></returns>
        private string TrimEmailAdresse(string adresse)
        {
            string email = string.Empty;
            int i = 0;
            while (i < adresse.Length)
            {
                // Spaces and single quotes are removed wherever they occur.
                if (adresse[i] == ' ' || adresse[i] == '\'')
                {
                    i++;
                    continue;
                }
                email += adresse[i].ToString();
                i++;
            }
            return email;
        }
    }
}
