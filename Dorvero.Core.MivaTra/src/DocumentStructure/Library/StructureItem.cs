using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Dorvero.Core.MivaTra.DocumentStructure.Library
{
    /// <summary>
    /// Inderholder et item af dokumentstrukturen for mellem systemdata for DORVERO.
    /// </summary>
    public class StructureItem
    {
        private string _entryId;
        private CarbonCopyingCollction _carbonCopying;
        private SignInAndOutCollction _signInAndOut;
        private MeetingMemberCollction _meetingMembers;
        private int _sessionStart = 0;
        private int _sessionLength = 0;

        /// <summary>
        /// Bliver kaldt når der bliver foretaget en opdatering af item
        /// </summary>
        public event EventHandler<DocumentStructureItemEventArgs> ItemUpdated;

        /// <summary>
        /// Kaldt via event på ItemUpdated event
        /// </summary>
        /// <param name="sender">Sender</param>
        public virtual void OnItemUpdated(object sender)
        {
            // Raised with the caller as sender, which is the collection when UpdateItem makes the
            // call.
            ItemUpdated?.Invoke(sender, new DocumentStructureItemEventArgs(this));
        }

        /// <summary>
        /// Den aktulle bruger er blevet tilføjet som deltager på dokumentet.
        /// </summary>
        public bool Deltager { get; internal set; } = false;

        /// <summary>
        /// Fejlgrunde
        /// </summary>
        public List<string> FejlGrund { get; internal set; } = new List<string>();

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="entryId">Dok nr</param>
        public StructureItem(string entryId)
        {
            // Passes through the setter, which strips tabs and line breaks. A null entryId would
            // throw inside Regex.Replace.
            EntryId = entryId;
            _carbonCopying = new CarbonCopyingCollction();
            _signInAndOut = new SignInAndOutCollction(this);
            _meetingMembers = new MeetingMemberCollction(this);
        }

        /// <summary>
        /// Session angiver den stratindex for dokumentet med eksempel 8358032
        /// </summary>
        public int SessionStart { get => _sessionStart; set
            {
                _sessionStart = value;
                // Setting the start always resets the length to 0, so SessionLength must be set
                // after SessionStart.
                _sessionLength = 0;
            }
        }

        /// <summary>
        /// Den længden af index som dokumentet span over. Fx 8358032 og 8411 kommer til at være 9334415
        /// </summary>
        public int SessionLength { get => _sessionLength; set => _sessionLength = value; }

        /// <summary>
        /// Slut indexet af dokumentet
        /// </summary>
        public int SessionEnd => SessionStart + SessionLength - 1;

        /// <summary>
        /// Carbon Cu'er til item
        /// </summary>
        public CarbonCopyingCollction CarbonCopyings
        {
            get => _carbonCopying;
        }

        /// <summary>
        /// Sign In og Sign out
        /// </summary>
        public SignInAndOutCollction SignInAndOuts
        {
            get => _signInAndOut;
        }

        /// <summary>
        /// Delite af møde
        /// </summary>
        public MeetingMemberCollction MeetingMembers
        {
            get => _meetingMembers;
        }

        /// <summary>
        /// Book nummer på dokumentet
        /// </summary>
        public string EntryId {
            get => _entryId;
            private set {
                // Removes tab, LF and CR so that ids read from the server compare equal in the
                // lookups.
                _entryId = Regex.Replace(value, @"\t|\n|\r", "");
            }
        }

        /// <summary>
        /// DOKINF
        /// </summary>
        public string DocInfo { get; internal set; }

        /// <summary>
        /// DOKSTA
        /// </summary>
        public int DocStatus { get; internal set; }

        /// <summary>
        /// Det aktulle Item tilhørerer et andet dokument eller kunde-/leverandør konto
        /// </summary>
        public string RefDocNumber { get; internal set; }

        /// <summary>
        /// DOKTYP
        /// </summary>
        public string DocType { get; internal set; }

        /// <summary>
        /// OPD-Dato/OPD-Tid
        /// </summary>
        public DateTime Created { get; internal set; }

        /// <summary>
        /// FILTYP
        /// </summary>
        public string Filtype { get; internal set; }

        /// <summary>
        /// AKTD
        /// </summary>
        public string ActDoc { get; internal set; }

        /// <summary>
        /// OPR
        /// </summary>
        public string DocInit { get; internal set; }

        /// <summary>
        /// OPR-NAM
        /// </summary>
        public string DocInitName { get; internal set; }

        /// <summary>
        /// OPFI
        /// </summary>
        public string FollowUpByIA { get; internal set; }

        /// <summary>
        /// OPFI-NAM
        /// </summary>
        public string FollowUpByName { get; internal set; }

        /// <summary>
        /// VOPA
        /// </summary>
        public string FupPriorType { get; internal set; }

        /// <summary>
        /// VOPA-NAM
        /// </summary>
        public string FupPriorName { get; internal set; }

        /// <summary>
        /// EMNE
        /// </summary>
        public string Subject { get; internal set; }

        /// <summary>
        /// REFTXT
        /// </summary>
        public string RefText { get; internal set; }
        /// <summary>
        /// DOKKTO
        /// </summary>
        public string CustomerNumber { get; internal set; }

        /// <summary>
        /// KU-ATT
        /// </summary>
        public string CustomerATT { get; internal set; }

        /// <summary>
        /// KU-NAM
        /// </summary>
        public string CustomerName { get; internal set; }

        /// <summary>
        /// LAEMAIL
        /// </summary>
        public string Emailadresse { get; internal set; }

        /// <summary>
        /// FAXNR
        /// </summary>
        public string FaxNumber { get; internal set; }

        /// <summary>
        /// TELNR1L
        /// </summary>
        public string PhoneNumberHeader { get; internal set; }

        /// <summary>
        /// TELNR1
        /// </summary>
        public string PhoneNumber { get; internal set; }

        /// <summary>
        /// TELNR2
        /// </summary>
        public string MobilNumber { get; internal set; }

        /// <summary>
        /// Rettighed
        /// </summary>
        public string Permission { get; internal set; }

        /// <summary>
        /// DOKSTAKOD
        /// </summary>
        public int Status { get; internal set; }

        /// <summary>
        /// SALGL
        /// </summary>
        public string SalgOrdreLabel { get; internal set; }

        /// <summary>
        /// SALNR
        /// </summary>
        public string SalgOrdre { get; internal set; }

        /// <summary>
        /// KOBL
        /// </summary>
        public string PurchaceOrdreLabel { get; internal set; }

        /// <summary>
        /// KOBNR
        /// </summary>
        public string PurchaceOrdre { get; internal set; }

        /// <summary>
        /// WVLSTX
        /// </summary>
        public string FupLabel { get; internal set; }

        /// <summary>
        /// WVLSTART
        /// </summary>
        public DateTime Start { get; internal set; }

        /// <summary>
        /// WVLSTOP
        /// </summary>
        public DateTime End { get; internal set; }

        /// <summary>
        /// WVL
        /// </summary>
        public int FupPriorNumber { get; internal set; }

        /// <summary>
        /// LEKONTO
        /// </summary>
        public string SupplerNumber { get; internal set; }

        /// <summary>
        /// LE-NAM
        /// </summary>
        public string SupplerName { get; internal set; }

        /// <summary>
        /// PARTTYP
        /// </summary>
        public string PartType { get; internal set; }

        /// <summary>
        /// Tid angivet til fakturering
        /// </summary>
        public int DocInvoice { get; internal set; }

        /// <summary>
        /// Tid angivet til seksterne udgifter
        /// </summary>
        public int DocCos { get; internal set; }

        /// <summary>
        /// Tid angivet til interne udgifter (udgifter betalertaf firmaet)
        /// </summary>
        public int DocExtCost { get; internal set; }

        /// <summary>
        /// DOKKOST
        /// </summary>
        public int DocCost { get; internal set; }

        /// <summary>
        /// KOPI
        /// </summary>
        public string RemoveCC { get; internal set; }

        //Udledte data fra modellen

        /// <summary>
        /// Title til at overskrive i form af tre linjer
        /// </summary>
        public string KeyTitle
        {
            get
            {
                // Match searches only this text, so only fields that appear here can be found by
                // Match.
                return Created.ToString("d. MMM. yyyy HH:mm") + " " + DocInit + " " + FollowUpByIA + " " + Subject + " " + CarbonCopyings.ToString();
            }
        }

        /// <summary>
        /// Kontrol af om der er angivet fejlgrunde til dokumentet i struktuerelmenten
        /// </summary>
        public bool IsFejlGrund => FejlGrund.Find(x => !string.IsNullOrEmpty(x)) != null;

        /// <summary>
        /// Forenkler en sortering af dokumenterne udfra oprettelsestidspunkt.
        /// </summary>
        public string GroupId
        {
            get
            {
               return Created.ToString("MMM. yyyy");
            }
        }

        /// <summary>
        /// Returnerer en streng indholdende alle informationer returneret fra modellen
        /// </summary>
        public string SeatchString
        {
            get
            {
                // Several segments are joined without a separating space, so words at the edges
                // run together. The string is rebuilt on every access.
                string _result = EntryId ?? "";
                foreach (string sA in FejlGrund) _result += sA + " ";

                _result += DocInfo + " " + DocStatus.ToString() + " " + RefDocNumber + " " + DocType + " " + Created.ToString("d. MMM. yyyy HH:mm") + " " + Created.ToString("d.MM.yyyy HH:mm");
                _result += Filtype + " " + ActDoc + " " + DocInit + " " + DocInitName + " " + FollowUpByIA + " " + FollowUpByName + " " + FupPriorType + " " + FupPriorName;
                _result += Subject + " " + RefText + " " + CustomerNumber + " " + CustomerATT + " " + CustomerName + " " + Emailadresse + " " + FaxNumber;
                _result += $"{PhoneNumberHeader} {PhoneNumber} {MobilNumber} {Status} {SalgOrdreLabel} {SalgOrdre}";
                _result += PurchaceOrdreLabel + " " + PurchaceOrdre + " " + FupLabel + " " + Start.ToString("d. MMM. yyyy HH:mm") + " " + Start.ToString("d.MM.yyyy HH:mm");
                _result += $"{End.ToString("d. MMM. yyyy HH:mm")} {End.ToString("d.MM.yyyy HH:mm")} {FupPriorNumber} {SupplerNumber}";
                _result += $"{SupplerName} {PartType} {DocInvoice} {DocExtCost} {DocCost} {RemoveCC}";

                foreach (MeetingMember mm in MeetingMembers)
                    _result += mm.ToString();

                foreach (SignInAndOut si in SignInAndOuts)
                    _result += si.ToString();

                foreach (CarbonCopying si in CarbonCopyings)
                    _result += si.ToString();

                return _result;
            }
        }

        /// <summary>
        /// Undersøger ved alle statuskoder om dette kan læses
        /// </summary>
        public bool Read
        {
            get
            {
                // Status 6 or 3 counts as unread. Every other status, including 0 when parsing
                // failed, counts as read.
                if (DocStatus != 6 && DocStatus != 3) return true;
                return false;
            }
        }

        /// <summary>
        /// Er closable i modellens RFS
        /// </summary>
        public bool CanClose
        {
            get
            {
                //Kolonne 66 (KOPI)
                if (DocStatus == 4) return true;
                // Status 4 can always be closed. Otherwise any non-empty RemoveCC value allows
                // closing.
                if (string.IsNullOrEmpty(RemoveCC)) return false;
                return true;
            }
        }

        /// <summary>
        /// Undersøger om item indholder det angivne match.
        /// </summary>
        /// <param name="text">Match tekst på dokumentet</param>
        /// <returns>Ture hvis item indholder matchet</returns>
        public bool Match(string text)
        {
            // Uses a culture-sensitive, case-sensitive IndexOf. A null text throws.
            if (KeyTitle.IndexOf(text) >= 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Henter ordrenumre fra medsystemdata kolonnen
        /// </summary>
        /// <returns>Ordre nummer formateret som en streng</returns>
        public string GetOrdreNumbers()
        {
            string _result = string.Empty;

            // The sales and purchase parts are joined with no separator between them.
            if (!string.IsNullOrEmpty(SalgOrdre)) _result += SalgOrdreLabel + " " + SalgOrdre;
            if (!string.IsNullOrEmpty(PurchaceOrdre)) _result += PurchaceOrdreLabel + " " + PurchaceOrdre;

            return _result;
        }

        /// <summary>
        /// Definerer om en kunde eller leverandør er angivet. først kunder og derefter leverandører.
        /// </summary>
        /// <returns>Kunde eller leverandør navne</returns>
        public string GetCustomerOrSuppler()
        {
            string _return = string.Empty;
            // The supplier is checked first, and the customer name is used only if the supplier
            // name is empty.
            if (!string.IsNullOrEmpty(SupplerName))
            {
                _return = SupplerName;
            }
            else if (!string.IsNullOrEmpty(CustomerName))
            {
                _return = CustomerName;
            }
            if (string.IsNullOrEmpty(_return)) return _return;
            // Each tab or line break becomes " |", so a multi-line name fits on one line.
            return Regex.Replace(_return, @"\t|\n|\r", " |");
        }

        /// <summary>
        /// Formaterer navne på de angivne telefonnumre til brug føst sidst den omdannede streng
        /// </summary>
        /// <returns>Navn på del i telefonnummre</returns>
        public string GetPhoneNumber()
        {
            if (string.IsNullOrEmpty(PhoneNumber)) return string.Empty; 
            return " | " + PhoneNumberHeader + " " + PhoneNumber;
        }

        /// <summary>
        /// Formaterer navne på de angivne mobiltelefonnumre til brug føst sidst den omdannede streng
        /// </summary>
        /// <returns>Navn på del i mobiltelefonnummre</returns>
        public string GetMobilNumber()
        {
            if (string.IsNullOrEmpty(MobilNumber)) return string.Empty;
            return " / " + MobilNumber;
        }

        /// <summary>
        /// Returnerer tidspunktet for en følgeaktivitet omdannet til en streng
        /// </summary>
        /// <returns>Følge aktivitet tidspunktet formateret til en streng</returns>
        public string GetFollowUpDate()
        {
            // MinValue means no follow-up date was set.
            if (Start == DateTime.MinValue) return string.Empty;
            if (End == DateTime.MinValue)
            {
                // A time of midnight is treated as "no time" and left out of the text.
                if (Start.Hour == 0 && Start.Minute == 0)
                {
                    return FupLabel + " " + Start.ToString("d. MMM. yyyy");
                }
                else return FupLabel + " " + Start.ToString("d. MMM. yyyy HH:mm");
            }

            int datoEndret = 0;
            int arEndret = 0;
            int datoSlutEndret = 0;

            // Only the largest difference is kept: a change of year also counts as a change of
            // month and day. Example: 3 Jan to 5 Jan gives "3. 09:00 5. Jan 2024 10:00".
            if (Start.Year != End.Year)
            {
                datoSlutEndret = 1;
                datoEndret = 1;
                arEndret = 1;
            }
            else if (Start.Month != End.Month)
            {
                datoSlutEndret = 1;
                datoEndret = 1;
            }
            else if (Start.Day != End.Day)
            {
                datoEndret = 1;
            }

            string tidspunktStart = (Start.Hour == 0 && Start.Minute == 0) ? string.Empty : Start.ToString("HH:mm");
            string tidspunktSlut = (End.Hour == 0 && End.Minute == 0) ? string.Empty : End.ToString("HH:mm");

            if (datoEndret != 0 && datoSlutEndret != 0 && arEndret != 0)
            {
                return FupLabel + " " + Start.ToString("d. MMM yyyy") + " " + tidspunktStart + " " + End.ToString("d. MMM yyyy") + " " + tidspunktSlut;
            }
            else if (datoEndret != 0 && datoSlutEndret != 0)
            {
                return FupLabel + " " + Start.ToString("d. MMM") + " " + tidspunktStart + " " + End.ToString("d. MMM yyyy") + " " + tidspunktSlut;
            }
            else if (datoEndret != 0)
            {
                return FupLabel + " " + Start.ToString("d.") + " " + tidspunktStart + " " + End.ToString("d. MMM yyyy") + " " + tidspunktSlut;
            }
            
            // Same day: only the start is shown, and the end time is dropped.
            return FupLabel + " " + Start.ToString("d. MMM yyyy") + " " + tidspunktStart;
        }
    }
}
