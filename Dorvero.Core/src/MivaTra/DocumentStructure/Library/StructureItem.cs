/*
 * Holds the fields of one document entry together with its carbon-copy, sign-in/out and
 * meeting-member collections, and builds display, grouping and search text from them. The
 * constructor cleans the entry id and creates all three collections; the sign-in/out and
 * meeting-member collections receive the item itself. Setting SessionStart clears SessionLength,
 * so start must be assigned before length. The follow-up formatter prints a Start–End range and
 * leaves out the date parts that Start and End share.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Dorvero.Core.MivaTra.DocumentStructure.Library
{
    public class StructureItem
    {
        public event EventHandler<DocumentStructureItemEventArgs> ItemUpdated;
        /// <summary>
        /// Passes the caller's sender through but always puts this item in the event args; does
        /// nothing when no handler is attached.
        /// </summary>
        public virtual void OnItemUpdated(object sender)
        {
            if (ItemUpdated != null)
            {
                ItemUpdated(sender, new DocumentStructureItemEventArgs(this));
            }
        }

        /// <summary>
        /// Starts as an empty list so IsFejlGrund and SeatchString can iterate it without a null
        /// check.
        /// </summary>
        public List<string> FejlGrund { get; internal set; } = new List<string>();

        public StructureItem(string entryId)
        {
            // Goes through the private EntryId setter, whose Regex.Replace throws
            // ArgumentNullException on a null id, so entryId must not be null.
            EntryId = entryId;
            _carbonCopying = new CarbonCopyingCollction();
            // These two collections are handed this item, unlike the carbon-copy collection, which
            // is built without it.
            _signInAndOut = new SignInAndOutCollction(this);
            _meetingMembers = new MeetingMemberCollction(this);
        }

        string _entryId;
        CarbonCopyingCollction _carbonCopying;
        SignInAndOutCollction _signInAndOut;
        MeetingMemberCollction _meetingMembers;

        int _sessionStart;
        int _sessionLength;

        public int SessionStart
        {
            get
            {
                return _sessionStart;
            }
            set
            {
                _sessionStart = value;
                // Any earlier length is discarded, so assigning SessionLength before SessionStart
                // loses it.
                _sessionLength = 0;
            }
        }

        public int SessionLength
        {
            get
            {
                return _sessionLength;
            }
            set
            {
                _sessionLength = value;
            }
        }

        public int SessionEnd
        {
            get
            {
                // The end is inclusive: start 10 with length 3 gives 12; with length 0 it gives
                // start − 1, an empty range.
                return SessionStart + SessionLength - 1;
            }
        }

        public bool Deltager { get; internal set; }

        public CarbonCopyingCollction CarbonCopyings
        {
            get
            {
                return _carbonCopying;
            }
        }
        public SignInAndOutCollction SignInAndOuts
        {
            get
            {
                return _signInAndOut;
            }
        }
        public MeetingMemberCollction MeetingMembers
        {
            get
            {
                return _meetingMembers;
            }
        }

        public string EntryId
        {
            get
            {
                return _entryId;
            }
            private set
            {
                // Tabs, line feeds and carriage returns are removed outright, not replaced, so
                // "A\tB\r\n" becomes "AB".
                _entryId = Regex.Replace(value, @"\t|\n|\r", "");
            }
        }
        public string DocInfo { get; internal set; }
        public int DocStatus { get; internal set; }
        public string RefDocNumber { get; internal set; }
        public string DocType { get; internal set; }
        public DateTime Created { get; internal set; }
        public string Filtype { get; internal set; }
        public string ActDoc { get; internal set; }
        public string DocInit { get; internal set; }
        public string DocInitName { get; internal set; }
        public string FollowUpByIA { get; internal set; }
        public string FollowUpByName { get; internal set; }
        public string FupPriorType { get; internal set; }
        public string FupPriorName { get; internal set; }
        public string Subject { get; internal set; }
        public string RefText { get; internal set; }
        public string CustomerNumber { get; internal set; }
        public string CustomerATT { get; internal set; }
        public string CustomerName { get; internal set; }
        public string Emailadresse { get; internal set; }
        public string FaxNumber { get; internal set; }
        public string PhoneNumberHeader { get; internal set; }
        public string PhoneNumber { get; internal set; }
        public string MobilNumber { get; internal set; }
        public string Permission { get; internal set; }
        public int Status { get; internal set; }
        public string SalgOrdreLabel { get; internal set; }
        public string SalgOrdre { get; internal set; }
        public string PurchaceOrdreLabel { get; internal set; }
        public string PurchaceOrdre { get; internal set; }
        public string FupLabel { get; internal set; }
        public DateTime Start { get; internal set; }
        public DateTime End { get; internal set; }
        public int FupPriorNumber { get; internal set; }
        public string SupplerNumber { get; internal set; }
        public string SupplerName { get; internal set; }
        public string PartType { get; internal set; }
        public int DocInvoice { get; internal set; }
        public int DocCos { get; internal set; }
        public int DocExtCost { get; internal set; }
        public int DocCost { get; internal set; }
        public string RemoveCC { get; internal set; }

        public string KeyTitle
        {
            get
            {
                // The month abbreviation follows the current culture; Match searches only this
                // text.
                return Created.ToString("d. MMM. yyyy HH:mm") + " " +
                       this.DocInit + " " +
                       this.FollowUpByIA + " " +
                       this.Subject + " " +
                       this.CarbonCopyings.ToString();

            }
        }

        public bool IsFejlGrund
        {
            get
            {
                // True only if at least one reason is neither null nor empty; a list holding just
                // empty strings counts as no reason.
                if (this.FejlGrund.Find(x => !String.IsNullOrEmpty(x)) == null)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
        }
        public string GroupId
        {
            get
            {
                // Items created in the same month and year share this key, whatever the day or
                // time.
                return Created.ToString("MMM. yyyy");
            }
        }
        public string SeatchString
        {
            get
            {
                // A null EntryId becomes empty so the concatenation starts from a string; each
                // reason is followed by one space.
                string sstr = EntryId ?? "";

                foreach (string fejlgrund in this.FejlGrund)
                {
                    sstr = sstr + fejlgrund + " ";
                }

                // Created is added in two formats so that both a month-name date and a numeric
                // date can be found.
                sstr = sstr +
                this.DocInfo + " " +
                this.DocStatus + " " +
                this.RefDocNumber + " " +
                this.DocType + " " +
                this.Created.ToString("d. MMM. yyyy HH:mm") + " " +
                this.Created.ToString("d.MM.yyyy HH:mm");

                sstr = sstr +
                this.Filtype + " " +
                this.ActDoc + " " +
                this.DocInit + " " +
                this.DocInitName + " " +
                this.FollowUpByIA + " " +
                this.FollowUpByName + " " +
                this.FupPriorType + " " +
                this.FupPriorName;

                sstr = sstr +
                this.Subject + " " +
                this.RefText + " " +
                this.CustomerNumber + " " +
                this.CustomerATT + " " +
                this.CustomerName + " " +
                this.Emailadresse + " " +
                this.FaxNumber;
                // string.Format renders null strings as empty and the integer Status in decimal,
                // so missing phone fields leave only their separating spaces.
                sstr += string.Format(
                     "{0} {1} {2} {3} {4} {5}",
                     (object)this.PhoneNumberHeader,
                     (object)this.PhoneNumber,
                     (object)this.MobilNumber,
                     (object)this.Status,
                     (object)this.SalgOrdreLabel,
                     (object)this.SalgOrdre
                     );
                sstr = sstr +
                this.PurchaceOrdreLabel + " " +
                this.PurchaceOrdre + " " +
                this.FupLabel + " " +
                this.Start.ToString("d. MMM. yyyy HH:mm") + " " +
                this.Start.ToString("d.MM.yyyy HH:mm");
                sstr += string.Format(
                    "{0} {1} {2} {3}",
                    (object)this.End.ToString("d. MMM. yyyy HH:mm"),
                    (object)this.End.ToString("d.MM.yyyy HH:mm"),
                    (object)this.FupPriorNumber,
                    (object)this.SupplerNumber
                    );
                sstr += string.Format(
                    "{0} {1} {2} {3} {4} {5}",
                    (object)this.SupplerName,
                    (object)this.PartType,
                    (object)this.DocInvoice,
                    (object)this.DocExtCost,
                    (object)this.DocCost,
                    (object)this.RemoveCC
                    );

                // Each collection entry adds its own ToString with no separator between entries.
                foreach (var l in this.MeetingMembers)
                {
                    sstr += l.ToString();
                }
                foreach (var l in this.SignInAndOuts)
                {
                    sstr += l.ToString();
                }
                foreach (var l in this.CarbonCopyings)
                {
                    sstr += l.ToString();
                }
                return sstr;
            }
        }

        public bool Read
        {
            get
            {
                // Every status except 6 and 3 counts as read.
                if (DocStatus != 6 && DocStatus != 3)
                    return true;
                return false;
            }
        }

        public bool CanClose
        {
            get
            {
                // The item can be closed when its status is 4 or when RemoveCC holds any text,
                // whatever the status.
                if (DocStatus == 4)
                {
                    return true;
                }
                if (String.IsNullOrEmpty(RemoveCC) == false)
                {
                    return true;
                }
                return false;
            }
        }

        public override string ToString()
        {
            return Created.ToString("d. MMM. yyyy HH:mm") + " " +
                        FupLabel;
        }

        public bool Match(string text)
        {
            // IndexOf(string) compares case-sensitively using the current culture, so "abc" does
            // not match "ABC"; a null text throws.
            if (KeyTitle.IndexOf(text) >= 0)
            {
                return true;
            }
            return false;
        }

        public string GetOrdreNumbers()
        {
            string sstr = string.Empty;

            // The sales part comes before the purchase part and the two are joined with no
            // separator; if both orders are empty the result is empty.
            if (string.IsNullOrEmpty(this.SalgOrdre) == false)
            {
                sstr = sstr + SalgOrdreLabel + " " + SalgOrdre;
            }
            if (string.IsNullOrEmpty(this.PurchaceOrdre) == false)
            {
                sstr = sstr + PurchaceOrdreLabel + " " + PurchaceOrdre;
            }

            return sstr;
        }

        public string GetCustomerOrSuppler()
        {
            string sstr = string.Empty;

            // A supplier name wins over a customer name; the customer name is used only when no
            // supplier name is set.
            if (string.IsNullOrEmpty(SupplerName) == false)
            {
                sstr = SupplerName;
            }
            else if (string.IsNullOrEmpty(CustomerName) == false)
            {
                sstr = CustomerName;
            }

            if (string.IsNullOrEmpty(sstr) == true)
            {
                return sstr;
            }

            // Each tab, CR or LF becomes " |", so "A\r\nB" becomes "A | |B".
            return Regex.Replace(sstr, @"\t|\n|\r", " |");
        }

        public string GetPhoneNumber()
        {
            if (String.IsNullOrEmpty(PhoneNumber) == true)
            {
                return string.Empty;
            }
            // The leading " | " lets callers append this directly after other text; without a
            // number it adds nothing.
            return " | " + PhoneNumberHeader + " " + PhoneNumber;
        }

        public string GetMobilNumber()
        {
            if (String.IsNullOrEmpty(MobilNumber) == true)
            {
                return string.Empty;
            }
            // Like GetPhoneNumber, this returns a ready-to-append fragment, or empty when no
            // mobile number is set.
            return " / " + MobilNumber;
        }

        public string GetFollowUpDate()
        {
            // A Start equal to DateTime.MinValue means no follow-up date is set.
            if (Start == DateTime.MinValue)
            {
                return string.Empty;
            }
            if (End == DateTime.MinValue)
            {
                // A midnight Start is taken as date-only, so no time is printed.
                if (Start.Hour == 0 && Start.Minute == 0)
                {
                    return FupLabel + " " + Start.ToString("d. MMM. yyyy");
                }
                else
                {
                    return FupLabel + " " + Start.ToString("d. MMM. yyyy HH:mm");
                }
            }

            int str_day = 0;
            int str_mon = 0;
            int str_year = 0;

            // The flags cascade: a different year sets all three, a different month sets month and
            // day, and a different day sets only day. For example, 30 Jan to 2 Feb of one year
            // sets month and day but not year.
            if (Start.Year != End.Year)
            {
                str_year = 1;
                str_mon = 1;
                str_day = 1;
            }
            // Months are compared without the year, but when the years differ all flags are
            // already set, so the outcome is the same.
            if (Start.Month != End.Month)
            {
                str_mon = 1;
                str_day = 1;
            }
            if (Start.Day != End.Day)
            {
                str_day = 1;
            }

            string str_start_time = String.Empty;
            // An empty start time still leaves the spaces around it in the output, giving a double
            // space.
            if (Start.Hour == 0 && Start.Minute == 0)
            {
                str_start_time = string.Empty;
            }
            else
            {
                str_start_time = Start.ToString("HH:mm");
            }

            string str_start_times = String.Empty;
            // The end time carries its own leading space, so a midnight End adds nothing at all.
            if (End.Hour == 0 && End.Minute == 0)
            {
                str_start_times = string.Empty;
            }
            else
            {
                str_start_times = " " + End.ToString("HH:mm");
            }

            // Years differ: both dates are written in full.
            if (str_day != 0 && str_mon != 0 && str_year != 0)
            {
                return FupLabel + " " +
                        Start.ToString("d. MMM yyyy") + " " + str_start_time + " " +
                        End.ToString("d. MMM yyyy") + str_start_times;
            }
            else if (str_day != 0 && str_mon != 0)
            {
                // Same year, different month: the start omits the year, for example "Label 30. Jan
                // 10:00 2. Feb <year> 12:00".
                return FupLabel + " " +
                        Start.ToString("d. MMM") + " " + str_start_time + " " +
                        End.ToString("d. MMM yyyy") + str_start_times;
            }
            else if (str_day != 0)
            {
                // Same month and year: the start shows only its day number, as in "Label 3. 10:00
                // 5. Mar <year> 12:00".
                return FupLabel + " " +
                        Start.ToString("d.") + " " + str_start_time + " " +
                        End.ToString("d. MMM yyyy") + str_start_times;
            }
            else
            {
                // Same day: one full date followed by the start time and then the end time, such
                // as "Label 4. Mar <year> 09:00 11:00".
                return FupLabel + " " +
                        Start.ToString("d. MMM yyyy") + " " + str_start_time + str_start_times;
            }
        }
    }
}
