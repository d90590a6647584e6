/*
 * Stand-in for Microsoft Outlook's object model (Microsoft.Office.Interop.Outlook): an in-memory
 * Outlook whose store is a folder on disk. An Application is created on that folder; it loads the
 * default folders (Inbox, Drafts, Sent, Calendar) from it and writes every saved item back at once:
 * mails as .eml files, appointments as plain key=value files, categories in categories.txt.
 * Only the members the add-in and its libraries call are here; Outlook itself is not rebuilt.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Microsoft.Office.Interop.Outlook
{
    public delegate void ItemSendEventHandler(object Item, ref bool Cancel);
    public delegate void NewInspectorEventHandler(Inspector Inspector);

    public enum OlItemType { olMailItem, olAppointmentItem }
    public enum OlDefaultFolders { olFolderInbox, olFolderDrafts, olFolderSentMail, olFolderCalendar }
    public enum OlSaveAsType { olMSGUnicode }
    public enum OlImportance { olImportanceLow, olImportanceNormal, olImportanceHigh }
    public enum OlMeetingStatus { olNonMeeting, olMeetingReceived }
    public enum OlSensitivity { olNormal, olPrivate }
    public enum OlUserPropertyType { olText, olYesNo }
    public enum OlAddressEntryUserType { olSmtpAddressEntry, olExchangeUserAddressEntry, olExchangeRemoteUserAddressEntry }

    public class Application
    {
        private readonly Explorer explorer;

        /// <summary>Opens (or creates) the store in storeFolder for the user with the given address.</summary>
        public Application(string storeFolder, string currentUserAddress = "user@localhost")
        {
            Session = new NameSpace(this, storeFolder, currentUserAddress);
            explorer = new Explorer { CurrentFolder = Session.GetDefaultFolder(OlDefaultFolders.olFolderInbox) };
        }

        public NameSpace Session { get; }
        public Inspectors Inspectors { get; } = new Inspectors();

        /// <summary>Raised by MailItem.Send before the mail leaves; Cancel stops the send.</summary>
        public event ItemSendEventHandler ItemSend;

        public NameSpace GetNamespace(string Type) => Session;
        public Explorer ActiveExplorer() => explorer;
        public Inspector ActiveInspector() => Inspectors.LastOrDefault();

        public object CreateItem(OlItemType ItemType) =>
            ((Folder)Session.GetDefaultFolder(ItemType == OlItemType.olMailItem ? OlDefaultFolders.olFolderDrafts : OlDefaultFolders.olFolderCalendar)).NewItem();

        internal bool RaiseItemSend(object item)
        {
            bool cancel = false;
            ItemSend?.Invoke(item, ref cancel);
            return !cancel;
        }
    }

    public class NameSpace
    {
        private readonly List<Folder> folders;

        internal NameSpace(Application application, string storeFolder, string currentUserAddress)
        {
            Application = application;
            CurrentUser = new Recipient(currentUserAddress, 1);
            folders = new List<Folder>
            {
                new Folder(this, "Inbox", OlDefaultFolders.olFolderInbox, storeFolder),
                new Folder(this, "Drafts", OlDefaultFolders.olFolderDrafts, storeFolder),
                new Folder(this, "Sent", OlDefaultFolders.olFolderSentMail, storeFolder),
                new Folder(this, "Calendar", OlDefaultFolders.olFolderCalendar, storeFolder)
            };
            Categories = new Categories(System.IO.Path.Combine(storeFolder, "categories.txt"));
        }

        public Application Application { get; }
        public Recipient CurrentUser { get; }
        public Categories Categories { get; }

        public MAPIFolder GetDefaultFolder(OlDefaultFolders FolderType) => folders.First(f => f.Kind == FolderType);
    }

    public class Explorer
    {
        public MAPIFolder CurrentFolder { get; set; }
        /// <summary>The items selected in the explorer's list; the host program fills it.</summary>
        public Selection Selection { get; } = new Selection();
    }

    public class Selection : List<object> { }

    public class Inspector
    {
        internal Inspector(object item) { CurrentItem = item; }
        public object CurrentItem { get; }
    }

    /// <summary>The open item windows; the last one is the active inspector.</summary>
    public class Inspectors : List<Inspector>
    {
        public event NewInspectorEventHandler NewInspector;

        public Inspector Add(object Item)
        {
            Inspector inspector = new Inspector(Item);
            base.Add(inspector);
            NewInspector?.Invoke(inspector);
            return inspector;
        }
    }

    public interface ExchangeUser
    {
        string PrimarySmtpAddress { get; }
    }

    /// <summary>MAPI properties of an item, kept by schema name.</summary>
    public class PropertyAccessor
    {
        internal readonly Dictionary<string, object> Values = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

        public object GetProperty(string SchemaName)
        {
            if (Values.TryGetValue(SchemaName, out object value))
                return value;
            throw new System.Runtime.InteropServices.COMException("The property \"" + SchemaName + "\" is not set.");
        }

        public void SetProperty(string SchemaName, object Value) => Values[SchemaName] = Value;
    }

    internal class SmtpAddressEntry : AddressEntry
    {
        internal const string SmtpAddressProperty = "http://schemas.microsoft.com/mapi/proptag/0x39FE001E";

        internal SmtpAddressEntry(string address)
        {
            Address = address;
            PropertyAccessor.SetProperty(SmtpAddressProperty, address);
        }

        public string Address { get; set; }
        public string Type { get; set; } = "SMTP";
        public ExchangeUser GetExchangeUser() => null;
        public OlAddressEntryUserType AddressEntryUserType => OlAddressEntryUserType.olSmtpAddressEntry;
        public PropertyAccessor PropertyAccessor { get; } = new PropertyAccessor();
    }

    public class Recipient
    {
        internal Recipient(string text, int kind)
        {
            Kind = kind;
            bool parsed = MimeKit.MailboxAddress.TryParse(text.Trim(), out MimeKit.MailboxAddress mailbox);
            Address = parsed ? mailbox.Address : text.Trim();
            Name = parsed && !string.IsNullOrEmpty(mailbox.Name) ? mailbox.Name : Address;
            AddressEntry = new SmtpAddressEntry(Address);
        }

        /// <summary>1 To, 2 Cc, 3 Bcc.</summary>
        internal int Kind { get; }
        /// <summary>The display name, else the address.</summary>
        internal string Name { get; }
        public string Address { get; }
        public AddressEntry AddressEntry { get; }
        public PropertyAccessor PropertyAccessor => AddressEntry.PropertyAccessor;
    }

    public class Recipients : List<Recipient>
    {
        public Recipient Add(string Name)
        {
            Recipient recipient = new Recipient(Name, 1);
            base.Add(recipient);
            return recipient;
        }

        internal string Get(int kind) => string.Join("; ", this.Where(r => r.Kind == kind).Select(r => r.Name));

        internal void Set(int kind, string value)
        {
            RemoveAll(r => r.Kind == kind);
            foreach (string part in (value ?? string.Empty).Split(';').Where(p => p.Trim().Length > 0))
                base.Add(new Recipient(part, kind));
        }
    }
}
