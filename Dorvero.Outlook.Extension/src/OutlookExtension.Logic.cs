/*
 * Connects an Outlook add-in to a Dorvero working directory: it loads calendar appointments inside
 * a date window into Items, exports mail items and selected attachments through OutlookMailItem,
 * and builds new Outlook mails from parsed EML files. GetInstance lazily creates a shared
 * LogicOutlookExtension whose settings (dates, flags, labels, working directory, domain) the other
 * members read when called. Exports run SaveMsg or SaveAttachmentAsync, then ExportMail, then
 * SaveMeo, and call Submit only after SaveMeo succeeds; on failure, DeleteMeo and DeleteMsg are
 * called to clean up. MAPINamespace creates an Outlook.Application when none is set, but members
 * that use OutlookApp directly need it set first.
 */
using Dorvero.Outlook.Extension.Library;
using System;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.IO;

namespace Dorvero.Outlook.Extension
{
    using Outlook = Microsoft.Office.Interop.Outlook;

    /// <summary>
    /// Carries one debug text raised through LogicOutlookExtension.DebugMessage.
    /// </summary>
    public class OutlookExtensionDebugMessageEventArgs
    {
        public string Message { get; private set; }
        public OutlookExtensionDebugMessageEventArgs(string message) { Message = message; }
    }
    public class LogicOutlookExtension : IDisposable
    {
        private DateTime _startDate;
        private DateTime _endDate;

        private AttachmentTypeCollection _attachmentTypes;

        private static LogicOutlookExtension instance;

        /// <summary>
        /// Creates the instance on the first call and returns that same object afterwards. The
        /// public constructor can still create separate instances that do not share its settings.
        /// </summary>
        public static LogicOutlookExtension GetInstance()
        {
            if (instance == null)
                instance = new LogicOutlookExtension();
            return instance;
        }

        /// <summary>
        /// Left null until assigned or until MAPINamespace is first read. GetFolderSentMail,
        /// AddressEntry, the forwarding path and CreateOutlookMail use it directly.
        /// </summary>
        public Outlook.Application OutlookApp { get; set; } = null;
        /// <summary>
        /// Filled by GetItems and searched by GetItemById and GetItemByReference.
        /// </summary>
        public List<OutlookAppointmentItem> Items { get; set; } = new List<OutlookAppointmentItem>();
        /// <summary>
        /// Appointments passes the negation of this flag to Outlook's Items.IncludeRecurrences, so
        /// the default false sets Outlook's flag to true.
        /// </summary>
        public bool IncludeRecurrences { get; set; } = false;
        /// <summary>
        /// When true and UserDomain is non-empty, both DomainName and LocalHostDomainName return
        /// UserDomain.
        /// </summary>
        public bool MESU { get; set; } = false;
        public string UserDomain { get; set; } = String.Empty;
        public string DorveroWorkingDirectory { get; set; } = String.Empty;
        /// <summary>
        /// These three labels build the confirmation dialog that ExportMailItem shows before
        /// exporting a mail a second time.
        /// </summary>
        public string EmneLabel { get; set; } = String.Empty;
        public string GemSendEmailAgainLabel { get; set; } = String.Empty;
        public string SaveEmailLabel { get; set; } = String.Empty;
        public bool BlockDefaultSend { get; set; } = false;
        public string MailItemTag { get; set; } = "[DORVERO]";

        public LogicOutlookExtension()
        {
            _attachmentTypes = new AttachmentTypeCollection();
        }
                
        public event EventHandler<OutlookExtensionDebugMessageEventArgs> DebugMessage;
        /// <summary>
        /// The null-conditional call makes raising the event harmless when no handler is attached.
        /// </summary>
        public virtual void OnDebugMessage(string message)
        {
            DebugMessage?.Invoke(this, new OutlookExtensionDebugMessageEventArgs(message));
        }

        public AttachmentTypeCollection AttachmentTypes { get { return _attachmentTypes; } }
        public Outlook.NameSpace MAPINamespace
        {
            get
            {
                // Do not remove this if
                if (OutlookApp == null)
                    OutlookApp = new Outlook.Application(); ;
                // Each read asks Outlook for the MAPI namespace again. CreateBlankItem,
                // Appointments, UpdateCategory, GetFolderSentMail and CreateOutlookMail rely on
                // this getter.
                return OutlookApp.GetNamespace("MAPI");
            }
        }
        /// <summary>
        /// StartDate and EndDate bound the Appointments filter. GetItems also uses their calendar
        /// days to probe recurring series.
        /// </summary>
        public DateTime StartDate
        {
            get
            {
                return _startDate;
            }
            set
            {
                _startDate = value;
            }
        }
        public DateTime EndDate
        {
            get
            {
                return _endDate;
            }
            set
            {
                _endDate = value;
            }
        }
        /// <summary>
        /// When true, ExportAndForwardMailItem replaces the mail's subject with the supplied text
        /// before exporting.
        /// </summary>
        public bool UserUpdateEmne { get; set; }
        /// <summary>
        /// Enables forwarding of the mail to the employee address in ExportAndForwardMailItem.
        /// </summary>
        public bool VidersendEmail { get; set; }
        public bool AutoUpdateEmne { get; set; }
        /// <summary>
        /// A true flag adds the category built from the description and color code; a false flag
        /// deletes it.
        /// </summary>
        public void UpdateCategory(string description, int colorCode, bool aktiv)
        {
            var i = new CategoryInfo(MAPINamespace, description, colorCode);
            if (aktiv) i.Add(); else i.Delete();
        }

        /// <summary>
        /// Releases nothing; the Outlook objects held by this instance are left as they are.
        /// </summary>
        public void Dispose()
        {
        }
        /// <summary>
        /// Rebuilds Items from scratch on each call. Non-recurring matches are added directly. For
        /// a recurring series, at most one occurrence is added: the first day between StartDate and
        /// EndDate on which an occurrence exists at the series' start time.
        /// </summary>
        public void GetItems()
        {
            Items.Clear();
            var appointments = Appointments;
            // A null result means nothing matched or the query failed, so Items stays empty.
            if (appointments == null) return;
            // Handle regular items
            foreach (Outlook.AppointmentItem item in appointments)
            {
                try
                {
                    // Handle recurring items
                    if (item.IsRecurring == true)
                    {
                        // Configure Recurrence Pattern
                        Outlook.RecurrencePattern recurrencePattern = item.GetRecurrencePattern();
                        // The occurrence is looked up at StartDate's calendar day combined with
                        // the series' hour and minute, because GetOccurrence needs the exact start
                        // time.
                        Outlook.AppointmentItem recurringAppItem = null;

                        // Retrieve recurring occurrence item based upon starting date
                        DateTime start = new DateTime(StartDate.Year, StartDate.Month, StartDate.Day, item.Start.Hour, item.Start.Minute, 0);

                        // The end has no time part, so it is midnight of EndDate's day.
                        DateTime end = new DateTime(EndDate.Year, EndDate.Month, EndDate.Day);
                        // Example: StartDate on day D, EndDate on day D+2, series at 09:30. The
                        // loop tries D 09:30 and D+1 09:30; D+2 09:30 is later than D+2 00:00, so
                        // that day is not tried.
                        for (DateTime date = start; date <= end; date = date.AddDays(1))
                        {
                            // GetOccurrence throws when no occurrence starts at that date and
                            // time. The empty catch then moves on to the next day.
                            try
                            {
                                recurringAppItem = recurrencePattern.GetOccurrence(date);
                                // An occurrence already in Items is not added twice, and the
                                // search for this series stops.
                                if (DuplicateItem(recurringAppItem.EntryID))
                                {
                                    break;
                                }
                                OnDebugMessage("#Recurring: " + recurringAppItem.Subject + " Date: " + recurringAppItem.Start.ToShortDateString());
                                Items.Add(new OutlookAppointmentItem(recurringAppItem));
                                // Stops after the first occurrence found, so later days of the
                                // same series are not added.
                                break;
                            }
                            catch
                            {
                            }
                        }
                    }
                    else
                    {
                        OnDebugMessage("#Item: " + item.Subject + " Date: " + item.Start.ToShortDateString());
                        Items.Add(new OutlookAppointmentItem(item));
                    }
                }
                catch (Exception e)
                {
                    // A failing appointment is logged and skipped, and the remaining appointments
                    // are still processed.
                    OnDebugMessage("OutlookExtension.Logic.GetItems Exception:" + e.Message);
                }
            }
        }
        /// <summary>
        /// Returns the first matching item, or null when none matches.
        /// </summary>
        public OutlookAppointmentItem GetItemById(string EntryID)
        {
            return Items.Find(i => i.EntryID == EntryID);
        }
        public OutlookAppointmentItem GetItemByReference(string reference)
        {
            return Items.Find(i => i.Reference == reference);
        }
        bool DuplicateItem(string EntryID)
        {
            var i = GetItemById(EntryID);
            if (i == null) return false;
            return true;
        }
        /// <summary>
        /// The new appointment is created in the default calendar but is not saved here.
        /// </summary>
        public Outlook.AppointmentItem CreateBlankItem()
        {
            var calendarFolder = MAPINamespace.GetDefaultFolder(Outlook.OlDefaultFolders.olFolderCalendar) as Outlook.Folder;
            return calendarFolder.Items.Add(Outlook.OlItemType.olAppointmentItem) as Outlook.AppointmentItem;
        }
        /// <summary>
        /// Returns the default calendar's items that fall inside the date window, sorted by start.
        /// It returns null both when nothing matches and when any Outlook call throws.
        /// </summary>
        Outlook.Items Appointments
        {
            get
            {
                var calendarFolder = MAPINamespace.GetDefaultFolder(Outlook.OlDefaultFolders.olFolderCalendar) as Outlook.Folder;
                // The filter keeps only items that both start and end inside the window. "g"
                // formats with the current culture's short date and short time, which Outlook
                // parses in its filter.
                string restriction = "[Start] >= '" + StartDate.ToString("g") + "' AND [End] <= '" + EndDate.ToString("g") + "'";

                OnDebugMessage("Appointments: Filter <" + restriction + ">");

                try
                {
                    Outlook.Items calendarItems = calendarFolder.Items;
                    // Sorting is done before Restrict so that the restricted set keeps the start
                    // order.
                    calendarItems.Sort("[Start]");
                    calendarItems.IncludeRecurrences = !IncludeRecurrences;
                    Outlook.Items filteredItems = calendarItems.Restrict(restriction);

                    // Returning null for an empty result lets GetItems handle "no items" and
                    // "query failed" with a single null check.
                    if (filteredItems.Count > 0)
                    {
                        return filteredItems;
                    }
                    return null;
                }
                catch
                {
                    return null;
                }
            }
        }
        /// <summary>
        /// Returns true when the explorer's current folder is the default Sent Mail folder
        /// (compared by EntryID) or, compared in lower case, has one of four sent-folder names.
        /// This needs OutlookApp set and an active explorer window.
        /// </summary>
        bool GetFolderSentMail()
        {
            Outlook.Explorer explorer = OutlookApp.ActiveExplorer();
            if (MAPINamespace.GetDefaultFolder(Outlook.OlDefaultFolders.olFolderSentMail).EntryID == explorer.CurrentFolder.EntryID ||
                explorer.CurrentFolder.Name.ToLower() == "sent" ||
                explorer.CurrentFolder.Name.ToLower() == "sendt" ||
                explorer.CurrentFolder.Name.ToLower() == "sendt post" ||
                explorer.CurrentFolder.Name.ToLower() == "sent messages")
                return true;
            return false;
        }
        /// <summary>
        /// Checks the mail's own folder name first. If that does not match, it falls back to the
        /// folder the user is viewing, so a mail counts as sent whenever the Sent folder is open in
        /// the explorer.
        /// </summary>
        bool GetFolderSentMail(Outlook.MailItem mailItem)
        {
            if (!string.IsNullOrEmpty(mailItem.Parent.Name))
            {
                string pName = mailItem.Parent.Name;
                if (pName.ToLower() == "sent" ||
                    pName.ToLower() == "sendt" ||
                    pName.ToLower() == "sendt post" ||
                    pName.ToLower() == "sent messages")
                    return true;
            }
            return GetFolderSentMail();
        }
        public async Task<bool> ExportMailItem(int type, Outlook.MailItem mailItem)
        {
            return await ExportMailItem(type, mailItem, string.Empty);
        }
        /// <summary>
        /// A mail already marked as exported is exported again only after the user answers Yes. The
        /// result is false when the user declines, when SaveMeo fails (after cleanup), and
        /// otherwise equals Submit's result.
        /// </summary>
        public async Task<bool> ExportMailItem(int type, Outlook.MailItem mailItem, string employeeInitials)
        {
            var outlookMailItem = new OutlookMailItem(this, mailItem);
            if (outlookMailItem.Exported)
            {
                // A hidden topmost owner form keeps the message box on top and centred; the using
                // block disposes it afterwards.
                using (var owner = new Form
                {
                    TopMost = true,
                    StartPosition = FormStartPosition.CenterScreen
                })
                {
                    DialogResult result = MessageBox.Show(owner,
                    EmneLabel + ": " + outlookMailItem.Subject + "\n" + GemSendEmailAgainLabel,
                    SaveEmailLabel,
                    MessageBoxButtons.YesNo,
                    MessageBoxIcon.Question);
                    if (result != DialogResult.Yes) return false;
                }
            }
            // SaveMsg runs before ExportMail, and the mail's EntryID is passed as the last
            // argument.
            outlookMailItem.SaveMsg();
            outlookMailItem.ExportMail(type, false, "msg", employeeInitials, mailItem.EntryID);

            bool done = await outlookMailItem.SaveMeo();
            if (!done)
            {
                outlookMailItem.DeleteMeo();
                outlookMailItem.DeleteMsg();
                return false;
            }
            return outlookMailItem.Submit();
        }
        /// <summary>
        /// May change the subject and forward a copy before exporting. The export type is 7 when
        /// the mail is found in a sent folder and 6 otherwise.
        /// </summary>
        public async Task<bool> ExportAndForwardMailItem(Outlook.MailItem mailItem, string subject, string employeeInitials, string employeeEmailAdresse)
        {
            if (UserUpdateEmne && !string.IsNullOrEmpty(subject))
            {
                mailItem.Subject = subject;
            }
            // Forwards only when forwarding is on and the given address differs from the current
            // user's own address, compared case-sensitively.
            if (VidersendEmail && !string.IsNullOrEmpty(employeeEmailAdresse) && !AddressEntry.Equals(employeeEmailAdresse))
            {
                Outlook.MailItem newmail = OutlookApp.CreateItem(Outlook.OlItemType.olMailItem) as Outlook.MailItem;
                newmail = mailItem.Forward();
                // The forwarded copy gets the text "Fwd: " added in front of its subject and is
                // addressed only to the employee address.
                newmail.Subject = "Fwd: " + newmail.Subject;
                newmail.Recipients.Add(employeeEmailAdresse);
                newmail.Send();
            }
            int type = 6; // mail-indkommende
            // Whether the mail counts as sent is decided only by folder names and the explorer's
            // current folder; see GetFolderSentMail.
            if (GetFolderSentMail(mailItem))
                type = 7; // mail-udgående
            return await ExportMailItem(type, mailItem, employeeInitials);
        }
        /// <summary>
        /// Saves, optionally exports, then sends. The result is false when SaveMeo fails (in which
        /// case the mail is not sent) or when Outlook raises a COM error, and true otherwise.
        /// </summary>
        public async Task<bool> ExportAndSendMailItem(int type, Outlook.MailItem mailItem)
        {
            try
            {
                // Saving first gives a new Outlook item an EntryID, which ExportMail receives
                // below.
                mailItem.Save();
                var outlookMailItem = new OutlookMailItem(this, mailItem);
                outlookMailItem.UpdateTag = false;
                // With no To recipients, the export is skipped, but the mail is still sent.
                if (!String.IsNullOrEmpty(mailItem.To))
                {
                    outlookMailItem.SaveMsg();
                    outlookMailItem.ExportMail(type, true, "msg", String.Empty, mailItem.EntryID);
                    bool done = await outlookMailItem.SaveMeo();
                    if (!done)
                    {
                        outlookMailItem.DeleteMeo();
                        outlookMailItem.DeleteMsg();
                        return false;
                    }
                    // Submit's result is ignored here; the mail is sent whether or not it
                    // succeeds.
                    outlookMailItem.Submit();
                }
                mailItem.Send();
            }
            catch (System.Runtime.InteropServices.COMException e)
            {
                // ServiceNotification shows the message box on the active desktop without needing
                // an owner window.
                System.Windows.Forms.MessageBox.Show(e.Message, @"Microsoft Outlook", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation, System.Windows.Forms.MessageBoxDefaultButton.Button1, System.Windows.Forms.MessageBoxOptions.ServiceNotification);
                return false;
            }
            return true;
        }
        /// <summary>
        /// Exports each qualifying attachment as a type 8 document. If none was imported, it falls
        /// back to exporting the whole mail as type 2. A SaveMeo failure stops the loop and returns
        /// false, leaving earlier attachments already submitted.
        /// </summary>
        public async Task<bool> ExportAttachmentMailItem(Outlook.MailItem mailItem)
        {
            var outlookMailItem = new OutlookMailItem(this, mailItem);
            bool imported = false;

            // Check the each attachment in the email
            var baseName = String.Format("Attachment.{0}.MailItem.{1}",
                mailItem.Attachments.Count,
                DateTime.Now.ToString("yyyyMMddHHmmss"));
            // Outlook's Attachments collection is 1-based, so i runs from 1 to Count.
            for (int i = 1; i <= mailItem.Attachments.Count; i++)
            {
                // The extension is the text after the last dot; a name with no dot yields the
                // whole name.
                Outlook.Attachment AttachmentItem = mailItem.Attachments[i];
                // Find the file extention
                var extraction = AttachmentItem.FileName.Split('.').Last();

                // Check if extension is managed
                if (AttachmentTypes.Find(x => x.Extraction.ToLower().Equals(extraction.ToLower())) == null)
                    continue;

                // Check for logo or sign signature
                if (!String.IsNullOrEmpty(mailItem.HTMLBody))
                {
                    // An attachment whose name appears in the HTML body directly after ':' (as in
                    // a cid: reference) or after '[' is treated as an inline logo or signature and
                    // skipped.
                    int pos = mailItem.HTMLBody.IndexOf(AttachmentItem.FileName);
                    if (pos >= 0 &&
                        (mailItem.HTMLBody[pos - 1].Equals(':') || mailItem.HTMLBody[pos - 1].Equals('[')))
                        continue;
                }
                // JPEG attachments smaller than 20 bytes are skipped.
                if ((extraction.ToLower().Equals("jpg") ||
                    extraction.ToLower().Equals("jpeg")) &&
                    AttachmentItem.Size < 20)
                    continue;

                // D3 pads the index to three digits. The third attachment, for example, becomes
                // "<baseName>.003", and the lower-cased extension is appended when it is saved.
                var fileName = String.Format("{0}.{1:D3}", baseName, i);
                // Save the file to working directory
                if (!outlookMailItem.SaveAttachmentAsync(AttachmentItem, fileName + "." + extraction.ToLower()))
                    continue;
                // For attachments, the generated file name takes the place of the EntryID that
                // mail exports pass as the last argument.
                outlookMailItem.ExportMail(8, false, extraction.ToLower(), String.Empty, fileName);

                bool done = await outlookMailItem.SaveMeo();
                if (!done)
                {
                    outlookMailItem.DeleteMeo();
                    outlookMailItem.DeleteMsg();
                    return false;
                }
                // An attachment whose Submit fails does not count as imported, so it alone cannot
                // prevent the whole-mail fallback.
                if (!outlookMailItem.Submit())
                    continue;
                imported = true;
            }
            if (imported) return true;
            return await ExportMailItem(2, mailItem);
        }
        /// <summary>
        /// Prefers the domain-specific subfolder map\meraud\&lt;DomainName&gt; under the working
        /// directory and falls back to map\meraud when that subfolder does not exist.
        /// </summary>
        public DirectoryInfo DorveroUdFolder
        {
            get
            {
                var dirInfo = new DirectoryInfo(Path.Combine(DorveroWorkingDirectory, "map", "meraud", DomainName));
                if (dirInfo.Exists)
                    return dirInfo;
                return new DirectoryInfo(Path.Combine(DorveroWorkingDirectory, "map", "meraud"));
            }
        }
        /// <summary>
        /// Same fallback rule as DorveroUdFolder, applied to "merasav".
        /// </summary>
        public DirectoryInfo DorveroSavFolder
        {
            get
            {
                var dirInfo = new DirectoryInfo(Path.Combine(DorveroWorkingDirectory, "map", "merasav", DomainName));
                if (dirInfo.Exists)
                    return dirInfo;
                return new DirectoryInfo(Path.Combine(DorveroWorkingDirectory, "map", "merasav"));
            }
        }
        /// <summary>
        /// For Exchange entries ("EX"), it resolves the primary SMTP address, or returns an empty
        /// string when no Exchange user is found. Other entry types return their Address as is.
        /// Each read queries Outlook again.
        /// </summary>
        string AddressEntry
        {
            get
            {
                var addrEntry = OutlookApp.Session.CurrentUser.AddressEntry;
                if (addrEntry.Type == "EX")
                {
                    var gal = OutlookApp.Session.CurrentUser.AddressEntry.GetExchangeUser();
                    if (gal == null)
                        return String.Empty;
                    return gal.PrimarySmtpAddress;
                }
                return addrEntry.Address;
            }
        }
        /// <summary>
        /// Without the MESU override, this is the text after the last '@' of the current user's
        /// address, and it is empty when the address has no '@'.
        /// </summary>
        public string DomainName
        {
            get
            {
                if (MESU && !String.IsNullOrEmpty(UserDomain))
                    return UserDomain;
                // email@domain
                return AddressEntry.Split('@').Count() > 1 ? AddressEntry.Split('@').Last() : String.Empty;
            }
        }
        /// <summary>
        /// Resolves in this order: the MESU override with UserDomain; a fixed placeholder when
        /// DomainName is empty; then UserDomain if set; then DomainName. With MESU off, UserDomain
        /// is used only when the user has a mail domain.
        /// </summary>
        public string LocalHostDomainName
        {
            get
            {
                if (MESU && !String.IsNullOrEmpty(UserDomain))
                    return UserDomain;
                // no email-domain
                if (String.IsNullOrEmpty(DomainName))
                    return "NOTEINTHISWORLD.COM";
                if (!String.IsNullOrEmpty(UserDomain))
                    return UserDomain;
                return DomainName;
            }
        }
        /// <summary>
        /// BreakDown is called before the item is returned, so callers receive an already-parsed
        /// EML item.
        /// </summary>
        public EmlItem ReadEmlFile(string fileName)
        {
            var emlItem = new EmlItem(fileName);
            emlItem.BreakDown();
            return emlItem;
        }
        /// <summary>
        /// Builds a new Outlook mail from a parsed EML item and displays it to the user without
        /// sending it. It needs OutlookApp set because it calls CreateItem directly.
        /// </summary>
        public void CreateOutlookMail(EmlItem eml)
        {
            bool xBodyText = false; // tilføjer teksten ved svar
            Outlook.MAPIFolder mAPIFolder = MAPINamespace.GetDefaultFolder(Outlook.OlDefaultFolders.olFolderSentMail);
            Outlook.MailItem mailItem = OutlookApp.CreateItem(Outlook.OlItemType.olMailItem) as Outlook.MailItem;

            // Display only if you get the body text
            string htmlBody = string.Empty;
            // xBodyText is fixed to false, so this branch, which would append Outlook's own HTML
            // to the body, does not run.
            if (xBodyText)
            {
                mailItem.Display(false);
                htmlBody = mailItem.HTMLBody;
            }

            // Commas in recipient lists are replaced with semicolons, because Outlook separates
            // recipients with semicolons.
            if (!String.IsNullOrEmpty(eml.To))
            {
                OnDebugMessage("To: " + eml.To);
                mailItem.To = eml.To.Replace(',', ';');
            }
            if (!String.IsNullOrEmpty(eml.Cc))
            {
                OnDebugMessage("Cc: " + eml.Cc);
                mailItem.CC = eml.Cc.Replace(',', ';');
            }
            if (!String.IsNullOrEmpty(eml.Bcc))
            {
                OnDebugMessage("Bcc: " + eml.Bcc);
                mailItem.BCC = eml.Bcc.Replace(',', ';');
            }
            mailItem.Subject = eml.Subject;
            mailItem.Body = eml.TextBody;
            mailItem.HTMLBody = eml.HtmlBody + htmlBody;
            foreach (Dorvero.Outlook.Extension.Library.Attachment att in eml.Attachment)
            {
                OnDebugMessage("Attachment: " + att.Filename);
                // Each file is attached by value from the path where the Attachment constructor
                // wrote it.
                mailItem.Attachments.Add(Path.Combine(att.FilePath, att.Filename), Outlook.OlAttachmentType.olByValue, Type.Missing, att.Filename);
                // For attachments with a content id, the new attachment, which is the last one in
                // the collection, gets its content type and content id set as MAPI properties, so
                // the HTML body can reference it inline.
                if (att.ContentID != null)
                {
                    var acc = mailItem.Attachments[mailItem.Attachments.Count].PropertyAccessor;
                    acc.SetProperty("http://schemas.microsoft.com/mapi/proptag/0x370E001E", att.ContentType);
                    acc.SetProperty("http://schemas.microsoft.com/mapi/proptag/0x3712001E", att.ContentID);
                }
            }
            mailItem.Importance = Outlook.OlImportance.olImportanceNormal;
            // The EML document number is stored in BillingInformation, and a yes/no user property
            // "SendMeBack" is added and set to true.
            mailItem.BillingInformation = eml.DocumentNumber;
            mailItem.ItemProperties.Add("SendMeBack", Outlook.OlUserPropertyType.olYesNo, Type.Missing, Type.Missing);
            mailItem.ItemProperties["SendMeBack"].Value = true;
            mailItem.Display(Type.Missing);
        }
    }
}
