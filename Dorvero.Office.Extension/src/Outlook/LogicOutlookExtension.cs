/*
 * Lists calendar appointments in a date range, files Outlook mails and their supported
 * attachments, forwards mails, manages categories and turns parsed EML files into new Outlook
 * mails. One shared instance, reached through GetInstance, holds the Outlook application, the date
 * range and the appointment list that the search methods fill and the lookup methods read.
 * Appointment search runs through the restricted Appointments collection into Items. Filing wraps
 * each mail in an OutlookMailItem and always calls SaveMsg or SaveAttachmentAsync, then
 * ExportMail, SaveMeo and Submit, deleting the saved files when SaveMeo fails. Folder and domain
 * properties derive paths from DorveroWorkingDirectory and the current user's mail domain.
 */
using System;
using MS_Outlook = Microsoft.Office.Interop.Outlook;
using System.Collections.Generic;
using Exception = System.Exception;
using OutlookItems = Microsoft.Office.Interop.Outlook.Items;
using System.Linq;
using Dorvero.Office.Extension.Outlook.Library;
using System.Windows.Forms;
using System.IO;
using System.Threading.Tasks;

namespace Dorvero.Office.Extension.Outlook
{
  #region LogicOutlookExtension

  /// <summary>
  /// Holds the Outlook session, date range and settings that every search, filing and mail-creation
  /// method here reads, so these must be set on the shared instance before those calls.
  /// </summary>
  public class LogicOutlookExtension : IDisposable
  {
    #region Constructor

    /// <summary>
    /// Constructor
    /// </summary>
    public LogicOutlookExtension()
    {
      // The attachment type collection is created once here; ExportAttachmentMailItem files only
      // attachments whose extension appears in it.
      _attachmentTypes = new AttachmentTypeCollection();
    }

    #endregion

    #region Variables

    /// <summary>
    /// Lower bound of the appointment filter and the first day tried when looking for a recurring
    /// appointment's occurrence.
    /// </summary>
    private DateTime _startDate;

    /// <summary>
    /// Upper bound of the appointment filter and the last day tried in the recurrence walk.
    /// </summary>
    private DateTime _endDate;

    /// <summary>
    /// Exposed read-only through AttachmentTypes; the reference never changes after construction,
    /// only its contents.
    /// </summary>
    private AttachmentTypeCollection _attachmentTypes;

    #endregion

    #region Singleton

    //Singleton code
    private static LogicOutlookExtension instance;

    /// <summary>
    /// Get Instance Singleton
    /// </summary>
    /// <returns></returns>
    public static LogicOutlookExtension GetInstance()
    {
      // Created lazily on the first call, so every caller after that shares the same settings and
      // Items list.
      if (instance == null)
      {
        instance = new LogicOutlookExtension();
      }
      return instance;

    }

    #endregion

    #region Events

    //Events

    /// <summary>
    /// On Debug Message
    /// </summary>
    public event EventHandler<OutlookExtensionDebugMessageEventArgs> DebugMessage;

    /// <summary>
    /// On Debug Message ?
    /// </summary>
    /// <param name="message"></param>
    public virtual void OnDebugMessage(string message)
    {
      // Event will be null if there are no subscribers
      if (DebugMessage != null)
      {
        // All debug output in this class goes through here; with no subscriber the message is
        // simply dropped.
        DebugMessage(this, new OutlookExtensionDebugMessageEventArgs(message));
      }
    }

    #endregion

    #region Properties

    /// <summary>
    /// Outlook AttachmentTypes
    /// </summary>
    public AttachmentTypeCollection AttachmentTypes
    {
      get { return _attachmentTypes; }
    }

    /// <summary>
    /// Get Outlook Application
    /// </summary>
    public MS_Outlook.Application OutlookApp { get; set; }

    /// <summary>
    /// Get MAPI NameSpace
    /// </summary>
    public MS_Outlook.NameSpace MAPINamespace
    {
      get
      {
        // Guard Clause
        if (OutlookApp == null)
        {
          // With no application assigned, a COM instance is created from the class ID and cast to
          // the Outlook Application, and it is kept in OutlookApp for later calls.
          OutlookApp = (MS_Outlook.Application)System.Activator.CreateInstance(
                Type.GetTypeFromCLSID(new Guid("0006F03A-0000-0000-C000-000000000046")));
        }
        // A namespace object is fetched from the application on every read of this property rather
        // than being cached.
        return this.OutlookApp.GetNamespace("MAPI");
      }
    }

    /// <summary>
    /// Include Recurrences
    /// </summary>
    public bool IncludeRecurrences { get; set; }

    /// <summary>
    /// Start date
    /// </summary>
    public DateTime StartDate
    {
      get { return _startDate; }
      set { _startDate = value; }
    }

    /// <summary>
    /// End Date
    /// </summary>
    public DateTime EndDate
    {
      get { return _endDate; }
      set { _endDate = value; }
    }

    /// <summary>
    /// UserDomain
    /// </summary>
    public string UserDomain { get; set; } = string.Empty;

    /// <summary>
    /// Dorvero Working Directory
    /// </summary>
    public string DorveroWorkingDirectory { get; set; } = string.Empty;

    /// <summary>
    /// MESU
    /// </summary>
    public bool MESU { get; set; }

    /// <summary>
    /// User update Subject
    /// </summary>
    public bool UserUpdateEmne { get; set; }

    /// <summary>
    /// Forward Email
    /// </summary>
    public bool VidersendEmail { get; set; }

    /// <summary>
    /// Block Default Email Send
    /// </summary>
    public bool BlockDefaultSend { get; set; }

    /// <summary>
    /// MESU automatically Update Email Subject
    /// </summary>
    public bool AutoUpdateEmne { get; set; }

    /// <summary>
    /// Prefix shown before the mail subject in the "already filed" Yes/No question.
    /// </summary>
    public string EmneLabel { get; set; } = string.Empty;

    /// <summary>
    /// Second line of the "already filed" question, under the subject.
    /// </summary>
    public string GemSendEmailAgainLabel { get; set; } = string.Empty;

    /// <summary>
    /// Caption of the "already filed" question box.
    /// </summary>
    public string SaveEmailLabel { get; set; } = string.Empty;

    /// <summary>
    /// Default tag value; ExportAndSendMailItem turns off UpdateTag on its OutlookMailItem.
    /// </summary>
    public string MailItemTag { get; set; } = "[DORVERO]";

    /// <summary>
    /// Filled by GetItems and searched by GetItemById, GetItemByReference and the duplicate check
    /// inside both search loops.
    /// </summary>
    public List<OutlookAppointmentItem> Items { get; set; } = new List<OutlookAppointmentItem>();

    #endregion

    #region Category

    /// <summary>
    /// Update Outlook User Product Category
    /// </summary>
    /// <param name="description"></param>
    /// <param name="colorCode"></param>
    /// <param name="aktiv"></param>
    public void UpdateCategory(string description, int colorCode, bool aktiv)
    {
      // The category is built from the namespace, name and colour code; whether it ends up added
      // or removed depends only on aktiv.
      CategoryInfo ci = new CategoryInfo(MAPINamespace, description, colorCode);
      if (aktiv)
      {
        ci.Add();
      }
      else
      {
        ci.Delete();
      }
    }

    #endregion

    #region Dispose / Finalize

    /// <summary>
    /// Dispose 
    /// </summary>
    public void Dispose()
    {
    }

    #endregion

    #region Search

    /// <summary>
    /// Get Last Modification Time
    /// </summary>
    public void GetLastModTimes()
    {
      // Null means there were no matches or the restriction failed, so nothing is logged.
      OutlookItems appointments = this.Appointments;
      if (appointments == null)
      {
        return;
      }
      foreach (MS_Outlook.AppointmentItem appItem in appointments)
      {
        try
        {
          // A recurring master is replaced by its first occurrence inside the range, found by
          // trying each day in turn.
          if (appItem.IsRecurring)
          {
            MS_Outlook.RecurrencePattern pattern = appItem.GetRecurrencePattern();
            MS_Outlook.AppointmentItem newAppItem = null;
            // Set recurring appointment item start/end dates.
            DateTime recurStart =
                new DateTime(this.StartDate.Year, this.StartDate.Month,
                    this.StartDate.Day, appItem.Start.Hour, appItem.Start.Minute, 0);
            // The end bound is midnight of EndDate, while each tried date carries the
            // appointment's start time. With an appointment at 09:30, the loop tries StartDate
            // 09:30, the next day 09:30 and so on, and the EndDate day itself is never tried
            // because 09:30 is later than midnight.
            DateTime recurEnd =
                new DateTime(this.EndDate.Year, this.EndDate.Month,
                    this.EndDate.Day);
            for (DateTime d = recurStart; d <= recurEnd; d = d.AddDays(1))
            {
              try
              {
                // Get the occurrence.
                newAppItem = pattern.GetOccurrence(d);
                // Compares against Items as left by the last GetItems, because this method never
                // adds to Items.
                if (DuplicateItem(newAppItem.EntryID))
                {
                  break;
                }
                this.OnDebugMessage("#LM: Recurring: " + newAppItem.Subject +
                    " Date: " +
                    newAppItem.Start.ToShortDateString() +
                    " LastModification: " +
                    newAppItem.LastModificationTime.ToLongDateString() + ":" +
                    newAppItem.LastModificationTime.ToLongTimeString());
                // Only the first occurrence found is logged; the loop stops here.
                break;
              }
              catch (Exception) //discard
              {
              }
            }
          }
          else
          {
            this.OnDebugMessage("#LM: Item: " + appItem.Subject + " Date: " +
                appItem.Start.ToShortDateString() + " LastModification: " +
                appItem.LastModificationTime.ToLongDateString() + ":" +
                appItem.LastModificationTime.ToLongTimeString());
          }
        }
        catch (Exception exp)
        {
          // A failure on one appointment is logged and the loop goes on to the next one.
          this.OnDebugMessage("OutlookExtension.Logic.GetLastModTimes Exception:" + exp.Message);
        }
      }
    }

    /// <summary>
    /// Get Appointment Items
    /// </summary>
    public void GetItems()
    {
      // The list is cleared first, so it holds only the result of this search even if the
      // restriction returns null.
      this.Items.Clear();
      OutlookItems appointments = this.Appointments;
      if (appointments == null)
      {
        return;
      }
      foreach (MS_Outlook.AppointmentItem appItem in appointments)
      {
        try
        {
          if (appItem.IsRecurring)
          {
            MS_Outlook.RecurrencePattern pattern = appItem.GetRecurrencePattern();
            MS_Outlook.AppointmentItem newAppItem = null;
            // Set recurring appointment item start/end dates.
            DateTime recurStart =
                new DateTime(this.StartDate.Year, this.StartDate.Month,
                    this.StartDate.Day, appItem.Start.Hour, appItem.Start.Minute, 0);
            DateTime recurEnd =
                new DateTime(this.EndDate.Year, this.EndDate.Month,
                    this.EndDate.Day);
            // Outlook's GetOccurrence throws when the series has no occurrence at exactly that
            // date and time; the empty catch below turns that into "try the next day".
            for (DateTime d = recurStart; d <= recurEnd; d = d.AddDays(1))
            {
              try
              {
                // Get the occurrence.
                newAppItem = pattern.GetOccurrence(d);
                // An occurrence whose EntryID is already in Items ends the walk without adding it
                // again.
                if (DuplicateItem(newAppItem.EntryID))
                {
                  break;
                }
                this.OnDebugMessage("#Recurring: " + newAppItem.Subject +
                    " Date: " +
                    newAppItem.Start.ToShortDateString() +
                    " LastModification: " +
                    newAppItem.LastModificationTime.ToLongDateString() + ":" +
                    newAppItem.LastModificationTime.ToLongTimeString());
                // Each recurring series adds at most one entry, its first occurrence found in the
                // range, and then the loop stops.
                this.Items.Add(new OutlookAppointmentItem(newAppItem));
                break;
              }
              catch (Exception) //discard
              {
              }
            }
          }
          else
          {
            this.OnDebugMessage("#Item: " + appItem.Subject + " Date: " +
                appItem.Start.ToShortDateString() + " LastModification: " +
                appItem.LastModificationTime.ToLongDateString() + ":" +
                appItem.LastModificationTime.ToLongTimeString());
            // A non-recurring appointment is wrapped and added directly.
            this.Items.Add(new OutlookAppointmentItem(appItem));
          }
        }
        catch (Exception exp)
        {
          this.OnDebugMessage("OutlookExtension.Logic.GetItems Exception:" + exp.Message);
        }
      }
    }


    /// <summary>
    /// Get OutlookAppointment Item by EntryID
    /// </summary>
    /// <param name="EntryID"></param>
    /// <returns></returns>
    public OutlookAppointmentItem GetItemById(string EntryID)
    {
      // List.Find returns the first match, or null when no entry has this EntryID.
      return this.Items.Find(delegate (OutlookAppointmentItem i) { return i.EntryID == EntryID; });
    }

    /// <summary>
    /// Get OutlookAppointment Item by Reference
    /// </summary>
    /// <param name="reference"></param>
    /// <returns></returns>
    public OutlookAppointmentItem GetItemByReference(String reference)
    {
      // Returns the first entry whose Reference equals the argument, or null.
      return this.Items.Find(delegate (OutlookAppointmentItem i) { return i.Reference == reference; });
    }

    /// <summary>
    /// Duplicate Item
    /// </summary>
    /// <param name="EntryID"></param>
    /// <returns></returns>
    private bool DuplicateItem(string EntryID)
    {
      // True exactly when Items already holds an entry with this EntryID.
      if (this.GetItemById(EntryID) == null)
        return false;
      return true;
    }

    /// <summary>
    /// Create Blank Item
    /// </summary>
    /// <returns></returns>
    public MS_Outlook.AppointmentItem CreateBlankItem()
    {
      // The new appointment is added to the default calendar folder's Items and returned unsaved;
      // saving is left to the caller.
      return ((MS_Outlook._Items)(this.MAPINamespace.GetDefaultFolder(MS_Outlook.OlDefaultFolders.olFolderCalendar) as
        MS_Outlook.Folder).Items).Add(MS_Outlook.OlItemType.olAppointmentItem) as MS_Outlook.AppointmentItem;
    }

    #endregion

    #region FolderMethods

    /// <summary>
    /// Outlook Calendar Items
    /// </summary>
    private OutlookItems Appointments
    {
      get
      {
        // Only the default calendar folder is searched.
        MS_Outlook.Folder folder = this.MAPINamespace.GetDefaultFolder(
            MS_Outlook.OlDefaultFolders.olFolderCalendar) as MS_Outlook.Folder;

        // The filter keeps appointments lying wholly inside the range, with start at or after
        // StartDate and end at or before EndDate. Both dates are written in the current culture's
        // short date and time format ("g").
        string filter = "[Start] >= '" + this.StartDate.ToString("g") +
            "' AND [End] <= '" + this.EndDate.ToString("g") + "'";
        this.OnDebugMessage("Appointments: Filter <" + filter + ">");

        try
        {
          MS_Outlook._Items allitems = folder.Items as MS_Outlook._Items;
          // Outlook expands recurrences only in a collection sorted by [Start], so the sort comes
          // before IncludeRecurrences is set.
          allitems.Sort("[Start]", Type.Missing);
          // Outlook's own flag is given the opposite of this class's IncludeRecurrences property.
          allitems.IncludeRecurrences = !this.IncludeRecurrences;
          // Restrict returns a new filtered collection; allitems itself is left unchanged.
          OutlookItems calItems = allitems.Restrict(filter);
          if (calItems.Count > 0)
            return calItems;
          else
            return null;
        }
        catch
        {
          // Any failure, like an empty result, yields null, so callers cannot tell the two apart.
          return null;
        }
      }
    }

    /// <summary>
    /// Outlook Sent Mail Folder
    /// </summary>
    /// <returns></returns>
    private bool GetFolderSentMail()
    {
      // Decides whether the folder open in the active explorer counts as a sent folder.
      MS_Outlook.Explorer exp = OutlookApp.ActiveExplorer();
      // CheckFolderIfSentMail = sent aka. Sendt, Sendt post...
      if (this.MAPINamespace.GetDefaultFolder(
              MS_Outlook.OlDefaultFolders.olFolderSentMail).EntryID
                  == exp.CurrentFolder.EntryID
          || exp.CurrentFolder.Name.ToLower() == "sent"
          || exp.CurrentFolder.Name.ToLower() == "sendt"
          || exp.CurrentFolder.Name.ToLower() == "sendt post"
          || exp.CurrentFolder.Name.ToLower() == "sent messages"
          )
      {
        // Matches either the default Sent Mail folder by EntryID or a folder whose lower-cased
        // name is one of four fixed names.
        return true;
      }
      else
      {
        return false;
      }
    }

    /// <summary>
    /// Check if Sent Mail
    /// </summary>
    /// <param name="mailItem"></param>
    /// <returns></returns>
    private bool GetFolderSentMail(MS_Outlook.MailItem mailItem)
    {
      // For Shared Team Mailboxes
      if (!(String.IsNullOrEmpty(mailItem.Parent.Name)))
      {
        // The parent folder's name is compared first against the same fixed names, so a sent
        // folder in another mailbox is recognised by name alone.
        if (mailItem.Parent.Name.ToLower() == "sent"
                    || mailItem.Parent.Name.ToLower() == "sendt"
                    || mailItem.Parent.Name.ToLower() == "sendt post"
                    || mailItem.Parent.Name.ToLower() == "sent messages"
                    )
        {
          return true;
        }
      }

      // When the parent's name does not match, the answer falls back to the folder open in the
      // active explorer.
      return GetFolderSentMail();
    }

    /// <summary>
    /// Files the mail with no employee initials.
    /// </summary>
    public async Task<bool> ExportMailItem(int type, MS_Outlook.MailItem mailItem)
    {
      return await ExportMailItem(type, mailItem, string.Empty);
    }
    /// <summary>
    /// Export Mail Item
    /// </summary>
    /// <param name="type"></param>
    /// <param name="mailItem"></param>
    /// <returns></returns>
    public async Task<bool> ExportMailItem(int type, MS_Outlook.MailItem mailItem, string employeeInitials)
    {
      //OutlookMailItem with all attachments
      OutlookMailItem outlookMailItem = new OutlookMailItem(this, mailItem);
      //Check if already exportet
      if (outlookMailItem.Exported)
      {
        // Bring the existing form to top!
        using Form f = new Form() { TopMost = true, StartPosition = FormStartPosition.CenterScreen };
        // The empty TopMost form is the dialog's owner, so the question appears above other
        // windows; any answer except Yes cancels filing.
        DialogResult dr = MessageBox.Show(f, this.EmneLabel + ": " +
              outlookMailItem.Subject + "\n" +
              this.GemSendEmailAgainLabel, this.SaveEmailLabel,
              MessageBoxButtons.YesNo, MessageBoxIcon.Question);
        if (dr != DialogResult.Yes)
          return false;
      }
      // SaveMsg comes before ExportMail, which is given "msg" as the file type and the mail's
      // EntryID.
      outlookMailItem.SaveMsg();
      outlookMailItem.ExportMail(type, false, "msg", employeeInitials, mailItem.EntryID);
      // When SaveMeo fails, both saved files are deleted so no half-filed mail is left, and false
      // is returned.
      if (!(await outlookMailItem.SaveMeo()))
      {
        outlookMailItem.DeleteMeo();
        outlookMailItem.DeleteMsg();
        return false;
      }
      // The result of Submit becomes the result of the whole filing.
      return outlookMailItem.Submit();
    }


    /// <summary>
    /// Export and ForwardMailItem
    /// </summary>
    /// <param name="mailItem"></param>
    /// <param name="subject"></param>
    /// <param name="employeeInitials"></param>
    /// <param name="employeeEmailAdresse"></param>
    /// <returns></returns>
    public async Task<bool> ExportAndForwardMailItem(MS_Outlook.MailItem mailItem,
        string subject, string employeeInitials, string employeeEmailAdresse)
    {
      // The subject is replaced only when UserUpdateEmne is on and a non-empty subject was given.
      if (this.UserUpdateEmne && !string.IsNullOrEmpty(subject))
      {
        mailItem.Subject = subject;
      }
      // Forwarding happens only when VidersendEmail is on, an address was given and it differs from
      // the current user's own address.
      if (this.VidersendEmail && !string.IsNullOrEmpty(employeeEmailAdresse) &&
                !this.AddressEntry.Equals(employeeEmailAdresse))
      {
        MS_Outlook.MailItem mail = this.OutlookApp.CreateItem
                      (MS_Outlook.OlItemType.olMailItem) as MS_Outlook.MailItem;
        // The forward returned by Outlook is what gets the "Fwd: " prefix, the recipient and the
        // send.
        mail = mailItem.Forward();
        mail.Subject = "Fwd: " + mail.Subject;
        mail.Recipients.Add(employeeEmailAdresse);
        mail.Send();
      }
      // A mail found in a sent-type folder by GetFolderSentMail is filed with ExportSentMail;
      // any other mail is filed with ExportIncomingMail.
      int type = (int)ExportType.ExportIncomingMail;
      if (this.GetFolderSentMail(mailItem))
      {
        type = (int)ExportType.ExportSentMail;
      }
      return await ExportMailItem(type, mailItem, employeeInitials);
    }

    /// <summary>
    /// Export and Send MailItem
    /// </summary>
    /// <param name="mailItem"></param>
    /// <returns></returns>
    public async Task<bool> ExportAndSendMailItem(int type, MS_Outlook.MailItem mailItem)
    {
      try
      {
        // Saving first gives a new draft an EntryID, which ExportMail receives below.
        mailItem.Save();
        // We have started to export even if the user did not include a To:
        OutlookMailItem outlookMailItem =
            new OutlookMailItem(this, mailItem) { UpdateTag = false };
        // Filing happens only when To is filled in; the mail is sent either way.
        if (!string.IsNullOrEmpty(mailItem.To)) //To Indtastet
        {
          outlookMailItem.SaveMsg();
          // The true argument is the one setting that differs from ExportMailItem's call; the
          // Submit result below is not checked.
          outlookMailItem.ExportMail(type, true, "msg", string.Empty, mailItem.EntryID);
          if (!(await outlookMailItem.SaveMeo()))
          {
            outlookMailItem.DeleteMeo();
            outlookMailItem.DeleteMsg();
            return false;
          }
          outlookMailItem.Submit();
        }
        // Sending takes place after filing, so a failed SaveMeo returns false and leaves the mail
        // unsent.
        mailItem.Send();
      }
      catch (System.Runtime.InteropServices.COMException exp)
      {
        // Only COM errors are caught and shown; ServiceNotification lets the box show even without
        // an active window. Other exceptions reach the caller.
        MessageBox.Show(exp.Message, @"Microsoft Outlook",
              MessageBoxButtons.OK, MessageBoxIcon.Exclamation,
              MessageBoxDefaultButton.Button1,
              MessageBoxOptions.ServiceNotification);
        return false;
      }
      return true;
    }

    /// <summary>
    /// Export Attachment MailItem
    /// </summary>
    /// <param name="mailItem"></param>
    /// <returns></returns>
    public async Task<bool> ExportAttachmentMailItem(MS_Outlook.MailItem mailItem)
    {
      string extraction;
      string baseName;
      //OutlookMailItem with all attachments
      OutlookMailItem outlookMailItem = new OutlookMailItem(this, mailItem);
      // Set once any attachment is submitted; it decides whether the whole mail is filed instead.
      bool imported = false;
      //Check if already exportet
      if (outlookMailItem.Exported)
      {
        // Bring the existing form to top!
        using Form f = new Form() { TopMost = true, StartPosition = FormStartPosition.CenterScreen };
        DialogResult dr = MessageBox.Show(f, this.EmneLabel + ": " +
              outlookMailItem.Subject + "\n" +
              this.GemSendEmailAgainLabel, this.SaveEmailLabel,
              MessageBoxButtons.YesNo, MessageBoxIcon.Question);
        if (dr != DialogResult.Yes)
          return false;
      }
      // All attachment files of one call share a name holding the attachment count and a timestamp
      // to the second; with three attachments, the second is saved as
      // "Attachment.3.MailItem.<timestamp>.002" plus its extension.
      baseName = string.Format("Attachment.{0}.MailItem.{1}", mailItem.Attachments.Count,
                          DateTime.Now.ToString("yyyyMMddHHmmss"));


      // Outlook attachment collections are 1-based, so the loop runs from 1 to Count inclusive.
      for (int i = 1; i <= mailItem.Attachments.Count; i++)
      {
        MS_Outlook.Attachment attachment = mailItem.Attachments[i];
        // The extension is the text after the last dot: "a.b.PDF" gives "PDF", and a name without
        // a dot gives the whole name.
        extraction = attachment.FileName.Split('.').Last();
        if
        (this.AttachmentTypes.Find(x => x.Extraction.ToLower().Equals(extraction.ToLower())) != null)
        {
          if (!string.IsNullOrEmpty(mailItem.HTMLBody))
          {
            // Only the first place the file name appears in the HTML body is checked.
            int idx = mailItem.HTMLBody.IndexOf(attachment.FileName);
            //Check if greater than 0, and the first character is ":" in front
            if (idx > 0)
            {
              // A file name right after ':' or '[' is treated as referenced inside the body, such
              // as an inline image written as "cid:name", and is skipped.
              if (mailItem.HTMLBody[idx - 1].Equals(':') ||
                          mailItem.HTMLBody[idx - 1].Equals('['))
                continue;
            }
          }
          //We don't want small Jpegs..
          if (!(extraction.ToLower().Equals("jpg") && attachment.Size < 20))
          {
            // A "jpg" or "jpeg" file is skipped only when its Size is
            // under 20.
            if (!(extraction.ToLower().Equals("jpeg") && attachment.Size < 20))
            {
              // The index is padded to three digits, so attachment 7 gives ".007".
              string fileName = string.Format("{0}.{1:D3}", baseName, i);
              if (outlookMailItem.SaveAttachmentAsync(attachment, fileName +
                                "." + extraction.ToLower()))
              {
                // Each attachment is filed as its own entry with ExportNone, its lower-cased
                // extension as type and the generated base name in place of an EntryID.
                outlookMailItem.ExportMail((int)ExportType.ExportNone,
                              false, extraction.ToLower(), string.Empty, fileName);
                // A failed SaveMeo aborts the loop and returns false, while attachments submitted
                // earlier in this call stay submitted.
                if (!(await outlookMailItem.SaveMeo()))
                {
                  outlookMailItem.DeleteMeo();
                  outlookMailItem.DeleteMsg();
                  return false;
                }
                if (outlookMailItem.Submit())
                {
                  imported = true;
                }
              }
            }
          }
        }
      }
      //No supported attachments in the msg, export it...
      if (imported)
      {
        // At least one attachment was filed, so the mail body itself is not filed.
        return true;
      }
      else
      {
        // When no attachment qualified, the mail itself is filed with ExportWaitForImport through
        // the same path as ExportMailItem.
        return await ExportMailItem((int)ExportType.ExportWaitForImport, mailItem);
      }

    }

    //We NEED a path to MERAUD and MERASAV

    public DirectoryInfo DorveroUdFolder
    {
      get
      {
        // A domain-specific subfolder is used when it exists; for an empty DomainName the combined
        // path is the plain "meraud" folder.
        DirectoryInfo di = new DirectoryInfo(Path.Combine(this.DorveroWorkingDirectory, "map", "meraud", DomainName));
        if (di.Exists)
        {
          return di;
        }
        else
        {
          // Falls back to the shared folder, which is returned without checking that it exists.
          return new DirectoryInfo(Path.Combine(this.DorveroWorkingDirectory, "map", "meraud"));
        }
      }
    }

    /// <summary>
    /// Same lookup as DorveroUdFolder, under "merasav".
    /// </summary>
    public DirectoryInfo DorveroSavFolder
    {
      get
      {
        // The domain subfolder is preferred when present on disk.
        DirectoryInfo di = new DirectoryInfo(Path.Combine(this.DorveroWorkingDirectory, "map", "merasav", DomainName));
        if (di.Exists)
        {
          return di;
        }
        else
        {
          // The fallback is not checked for existence.
          return new DirectoryInfo(Path.Combine(this.DorveroWorkingDirectory, "map", "merasav"));
        }
      }
    }

    private string AddressEntry
    {
      get
      {
        // For a user whose entry type is not "EX", the address is returned as stored.
        MS_Outlook.AddressEntry ae = this.OutlookApp.Session.CurrentUser.AddressEntry;
        if (ae.Type != "EX")
        {
          return ae.Address;
        }
        // An Exchange entry is resolved to its primary SMTP address; when no Exchange user is
        // returned, the result is empty.
        MS_Outlook.ExchangeUser eu = this.OutlookApp.Session.CurrentUser.AddressEntry.GetExchangeUser();
        if (eu == null)
        {
          return string.Empty;
        }
        return eu.PrimarySmtpAddress;
      }
    }

    /// <summary>
    /// Used by the folder properties to choose a per-domain subfolder.
    /// </summary>
    public string DomainName
    {
      get
      {
        // Overrule Change
        if (MESU && !string.IsNullOrEmpty(this.UserDomain))
        {
          // With MESU on, a non-empty UserDomain always wins over the mailbox address.
          return this.UserDomain;
        }
        // Otherwise the domain is the text after the last '@' of the user's address; an address
        // without '@' gives an empty string.
        if (this.AddressEntry.Split('@').Count() > 1)
        {
          return this.AddressEntry.Split('@').Last();
        }
        return string.Empty;
      }
    }

    /// <summary>
    /// Resolves the domain in this order: UserDomain under MESU, a fixed fallback when DomainName
    /// is empty, then UserDomain if set, then DomainName.
    /// </summary>
    public string LocalHostDomainName
    {
      get
      {
        if (MESU && !string.IsNullOrEmpty(this.UserDomain))
        {
          return this.UserDomain;
        }
        if (string.IsNullOrEmpty(DomainName))
        {
          // An empty DomainName always returns this fixed value here, even when UserDomain is set.
          return @"NOTEINTHISWORLD.COM";
        }
        if (!string.IsNullOrEmpty(UserDomain))
        {
          return UserDomain;
        }
        return DomainName;
      }
    }

    #endregion

    #region Eml

    /// <summary>
    /// MimeKit parses the file, then BreakDown fills the EmlItem from the parsed message; a parse
    /// error reaches the caller.
    /// </summary>
    public EmlItem ReadEmlFile(string fileName)
    {
      EmlItem msg = new EmlItem(fileName);
      msg.BreakDown(MimeKit.MimeMessage.Load(fileName));
      return msg;
    }

    /// <summary>
    /// Builds a new mail from an EML item and shows it to the user without sending it.
    /// </summary>
    public void CreateOutlookMail(EmlItem eml)
    {
      MAPINamespace.GetDefaultFolder(
          MS_Outlook.OlDefaultFolders.olFolderSentMail);
      MS_Outlook.MailItem newItem = OutlookApp.CreateItem(
         MS_Outlook.OlItemType.olMailItem) as MS_Outlook.MailItem;

      string bodyEnd = string.Empty;

      if (!string.IsNullOrEmpty(eml.To))
      {
        OnDebugMessage("To: " + eml.To);
        // Commas in the address lists are turned into semicolons, the separator Outlook uses for
        // recipients.
        newItem.To = eml.To.Replace(',', ';');
      }
      // CC
      if (!string.IsNullOrEmpty(eml.Cc))
      {
        OnDebugMessage("Cc: " + eml.Cc);
        newItem.CC = eml.Cc.Replace(',', ';');
      }
      // BCC
      if (!string.IsNullOrEmpty(eml.Bcc))
      {
        OnDebugMessage("Bcc: " + eml.Bcc);
        newItem.BCC = eml.Bcc.Replace(',', ';');
      }
      newItem.Subject = eml.Subject;
      // HTMLBody is assigned after Body, so the HTML text is the last body written.
      newItem.Body = eml.TextBody;
      newItem.HTMLBody = eml.HtmlBody + bodyEnd;

      foreach (Attachment attachment in eml.Attachment)
      {
        OnDebugMessage("Attachment: " + attachment.Filename);
        // Each file is attached by value from its path, with the file name as the display name.
        newItem.Attachments.Add(Path.Combine(attachment.FilePath, attachment.Filename),
            MS_Outlook.OlAttachmentType.olByValue, Type.Missing, attachment.Filename);
        if (attachment.ContentID != null)
        {
          // The attachment just added is the last one, since the collection is 1-based and Count
          // points at it.
          MS_Outlook.PropertyAccessor pa =
                  newItem.Attachments[newItem.Attachments.Count].
                  PropertyAccessor as MS_Outlook.PropertyAccessor;
          // Two MAPI string properties on that attachment are set from the EML attachment's
          // content type and content ID.
          pa.SetProperty("http://schemas.microsoft.com/mapi/proptag/0x370E001E", attachment.ContentType);
          pa.SetProperty("http://schemas.microsoft.com/mapi/proptag/0x3712001E", attachment.ContentID);
        }
      }

      newItem.Importance = MS_Outlook.OlImportance.olImportanceNormal;
      // The document number is kept in BillingInformation.
      newItem.BillingInformation = eml.DocumentNumber;
      // A yes/no user property named "SendMeBack" is added and set to true before the mail is
      // displayed.
      newItem.ItemProperties.Add("SendMeBack",
          MS_Outlook.OlUserPropertyType.olYesNo, Type.Missing, Type.Missing);
      newItem.ItemProperties["SendMeBack"].Value = true;
      (newItem as MS_Outlook._MailItem).Display(Type.Missing);
    }

    #endregion
  }

  #endregion
}
