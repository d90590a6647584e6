/*
 * Stand-in for Outlook's mail item and its attachments (Microsoft.Office.Interop.Outlook): part of
 * the in-memory Outlook. A mail is kept in its folder as <EntryID>.eml, written and read with MimeKit,
 * with its user properties, billing information and creation time as X- headers. SaveAs writes the
 * same MIME form to any path (a .msg name included). Send raises Application.ItemSend and, unless it
 * is cancelled, moves the mail to the Sent folder.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using MimeKit;

namespace Microsoft.Office.Interop.Outlook
{
    /// <summary>
    /// Holds a mail's fields in memory and turns them into a MimeKit message only when it is
    /// written. Save gives the mail an entry ID on its first call, has the folder keep it and
    /// writes it to the folder's file for that ID. Load reads such a file back, mapping To, Cc and
    /// Bcc to recipient kinds 1, 2 and 3 and X-Property- headers back to user properties.
    /// </summary>
    public interface _MailItem
    {
        void Display(object Modal);
    }

    public class MailItem : _MailItem
    {
        private const string PropertyHeader = "X-Property-";
        private Folder folder;

        internal MailItem(Folder folder)
        {
            this.folder = folder;
        }

        public dynamic Parent => folder;
        public string EntryID { get; private set; }
        public string Subject { get; set; }
        public string Body { get; set; }
        public string HTMLBody { get; set; }
        public string BillingInformation { get; set; }
        public OlImportance Importance { get; set; } = OlImportance.olImportanceNormal;
        public DateTime ReceivedTime { get; private set; }
        public DateTime CreationTime { get; private set; } = DateTime.Now;
        public string SenderEmailAddress { get; private set; }
        public string SenderEmailType => string.IsNullOrEmpty(SenderEmailAddress) ? string.Empty : "SMTP";
        public AddressEntry Sender => string.IsNullOrEmpty(SenderEmailAddress) ? null : new SmtpAddressEntry(SenderEmailAddress);
        public Recipients Recipients { get; } = new Recipients();
        public Attachments Attachments => attachments;
        public ItemProperties ItemProperties => properties;
        private readonly MailAttachments attachments = new MailAttachments();
        private readonly UserProperties properties = new UserProperties();

        public string To { get => Recipients.Get(1); set => Recipients.Set(1, value); }
        public string CC { get => Recipients.Get(2); set => Recipients.Set(2, value); }
        public string BCC { get => Recipients.Get(3); set => Recipients.Set(3, value); }

        public void Save()
        {
            if (EntryID == null)
                EntryID = Folder.NewEntryId();
            folder.Keep(this);
            SaveAs(folder.FileOf(EntryID), null);
        }

        /// <summary>
        /// Type is ignored and the file is always MIME, unlike Outlook, which writes the format
        /// that Type names, such as olMSG for a .msg file.
        /// </summary>
        public void SaveAs(string Path, object Type)
        {
            ToMime().WriteTo(Path);
        }

        public void Display(object Modal) => folder.Session.Application.Inspectors.Add(this);

        /// <summary>
        /// The subject is copied unchanged and no recipients are set, unlike Outlook, which puts a
        /// forward prefix before the subject.
        /// </summary>
        public MailItem Forward()
        {
            MailItem forward = new MailItem((Folder)folder.Session.GetDefaultFolder(OlDefaultFolders.olFolderDrafts))
            {
                Subject = Subject, Body = Body, HTMLBody = HTMLBody, Importance = Importance
            };
            forward.attachments.AddRange(attachments);
            return forward;
        }

        public void Send()
        {
            if (Recipients.Count == 0)
                throw new System.Runtime.InteropServices.COMException("The mail has no recipients.");
            if (!folder.Session.Application.RaiseItemSend(this))
                return;
            folder.Drop(this, EntryID);
            folder = (Folder)folder.Session.GetDefaultFolder(OlDefaultFolders.olFolderSentMail);
            SenderEmailAddress = folder.Session.CurrentUser.Address;
            ReceivedTime = DateTime.Now;
            Save();
        }

        private MimeMessage ToMime()
        {
            MimeMessage message = new MimeMessage { Subject = Subject ?? string.Empty };
            if (!string.IsNullOrEmpty(SenderEmailAddress))
                message.From.Add(new MailboxAddress(string.Empty, SenderEmailAddress));
            foreach (Recipient recipient in Recipients)
                (recipient.Kind == 1 ? message.To : recipient.Kind == 2 ? message.Cc : message.Bcc).Add(new MailboxAddress(recipient.Name == recipient.Address ? string.Empty : recipient.Name, recipient.Address));
            if (ReceivedTime != default(DateTime))
                message.Date = ReceivedTime;
            message.Importance = Importance == OlImportance.olImportanceHigh ? MessageImportance.High : Importance == OlImportance.olImportanceLow ? MessageImportance.Low : MessageImportance.Normal;
            message.Headers.Add("X-Creation-Time", CreationTime.ToString("o", CultureInfo.InvariantCulture));
            if (BillingInformation != null)
                message.Headers.Add("X-Billing-Information", BillingInformation);
            foreach (KeyValuePair<string, string> property in properties.Export())
                message.Headers.Add(PropertyHeader + property.Key, property.Value);

            BodyBuilder body = new BodyBuilder { TextBody = Body, HtmlBody = HTMLBody };
            foreach (MailAttachment attachment in attachments)
            {
                MimeEntity part = body.Attachments.Add(attachment.FileName, attachment.Data, ContentType.Parse(attachment.ContentType ?? "application/octet-stream"));
                part.ContentId = attachment.ContentId;
            }
            message.Body = body.ToMessageBody();
            return message;
        }

        internal static MailItem Load(Folder folder, string file)
        {
            MimeMessage message = MimeMessage.Load(file);
            MailItem mail = new MailItem(folder)
            {
                EntryID = System.IO.Path.GetFileNameWithoutExtension(file),
                Subject = message.Subject,
                Body = message.TextBody,
                HTMLBody = message.HtmlBody,
                ReceivedTime = message.Date.LocalDateTime,
                SenderEmailAddress = message.From.Mailboxes.FirstOrDefault()?.Address,
                BillingInformation = message.Headers["X-Billing-Information"],
                Importance = message.Importance == MessageImportance.High ? OlImportance.olImportanceHigh : message.Importance == MessageImportance.Low ? OlImportance.olImportanceLow : OlImportance.olImportanceNormal
            };
            string created = message.Headers["X-Creation-Time"];
            mail.CreationTime = created == null ? File.GetCreationTime(file) : DateTime.Parse(created, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
            int kind = 1;
            foreach (InternetAddressList list in new[] { message.To, message.Cc, message.Bcc })
            {
                foreach (MailboxAddress mailbox in list.Mailboxes)
                    mail.Recipients.Add(new Recipient(mailbox.ToString(), kind));
                kind++;
            }
            foreach (MimePart part in message.BodyParts.OfType<MimePart>().Where(p => p.IsAttachment || p.FileName != null))
            {
                using (MemoryStream data = new MemoryStream())
                {
                    part.Content.DecodeTo(data);
                    mail.attachments.Add(new MailAttachment(part.FileName, data.ToArray()) { ContentType = part.ContentType.MimeType, ContentId = part.ContentId });
                }
            }
            foreach (Header header in message.Headers.Where(h => h.Field.StartsWith(PropertyHeader, StringComparison.OrdinalIgnoreCase)))
                mail.properties.Import(header.Field.Substring(PropertyHeader.Length), header.Value);
            return mail;
        }
    }

    internal class MailAttachment : Attachment
    {
        private const string MimeTagProperty = "http://schemas.microsoft.com/mapi/proptag/0x370E001E";
        private const string ContentIdProperty = "http://schemas.microsoft.com/mapi/proptag/0x3712001E";

        internal MailAttachment(string fileName, byte[] data)
        {
            FileName = fileName;
            Data = data;
        }

        internal byte[] Data { get; }
        public string FileName { get; }
        public int Size => Data.Length;
        public PropertyAccessor PropertyAccessor { get; } = new PropertyAccessor();

        internal string ContentType
        {
            get { return PropertyAccessor.Values.TryGetValue(MimeTagProperty, out object value) ? (string)value : null; }
            set { if (value != null) PropertyAccessor.SetProperty(MimeTagProperty, value); }
        }

        internal string ContentId
        {
            get { return PropertyAccessor.Values.TryGetValue(ContentIdProperty, out object value) ? (string)value : null; }
            set { if (value != null) PropertyAccessor.SetProperty(ContentIdProperty, value); }
        }

        public void SaveAsFile(string Path) => File.WriteAllBytes(Path, Data);
    }

    internal class MailAttachments : List<MailAttachment>, Attachments
    {
        /// <summary>1-based, as in Outlook.</summary>
        public Attachment this[object Index] => base[Convert.ToInt32(Index) - 1];

        /// <summary>Attaches a copy of the file at Source, named DisplayName when one is given.</summary>
        public Attachment Add(object Source, object Type, object Position, object DisplayName)
        {
            // Source is taken as a file path, and Type and Position are ignored, unlike Outlook,
            // which also accepts an Outlook item as Source.
            string path = (string)Source;
            MailAttachment attachment = new MailAttachment(DisplayName as string ?? Path.GetFileName(path), File.ReadAllBytes(path));
            Add(attachment);
            return attachment;
        }
    }
}
