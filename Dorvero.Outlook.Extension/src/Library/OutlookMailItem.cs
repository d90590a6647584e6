/*
 * Wraps one Outlook mail item so it can be exported as a text record that another process picks
 * up. ExportMail works out the version, receiver address, document type and reference, and fills
 * OutputFile. SaveMeo writes that record to a .meo file, and Submit renames the file with a
 * "merat" prefix and marks the item as exported. Calls must go in that order: SaveMeo refuses to
 * write while OutputFile.FileName is empty, and Submit moves the file SaveMeo wrote. Whether an
 * item was exported is kept in a yes/no user property, with the subject tag as a fallback.
 */
using Microsoft.Office.Interop.Outlook;
using System;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace Dorvero.Outlook.Extension.Library
{
    public class OutlookMailItem
    {
        private LogicOutlookExtension _logicOutlook;
        /// <summary>
        /// Property tag passed to PropertyAccessor.GetProperty to read an SMTP address from a
        /// recipient or a sender address entry.
        /// </summary>
        private const string PR_SMTP_ADDRESS = "http://schemas.microsoft.com/mapi/proptag/0x39FE001E";

        /// <summary>
        /// When set, FolderSentMail returns true at once, so ExportMail and Receiver treat the item
        /// as sent whatever folder it is in.
        /// </summary>
        private bool EmulateSend { get; set; }
        private MailItem MailItem { get; set; }
        /// <summary>
        /// Lets callers stop the Exported setter from prefixing the subject with MailItemTag.
        /// </summary>
        public bool UpdateTag { get; set; } = true;
        public OutlookMailItem(LogicOutlookExtension logicOutlook, MailItem mailitem)
        {
            _logicOutlook = logicOutlook ?? throw new ArgumentNullException("LogicOutlookExtension");
            // Must follow the _logicOutlook assignment, because LogicOutlook reads that field and
            // would pass null to ImportFile otherwise.
            OutputFile = new ImportFile(LogicOutlook);
            MailItem = mailitem;
        }
        public OutlookMailItem(LogicOutlookExtension logicOutlook, MailItem mailitem, bool emulateSend) : this(logicOutlook,mailitem)
        {
            EmulateSend = emulateSend;
        }

        /// <summary>
        /// Filled by ExportMail and read by SaveMeo, DeleteMeo, DeleteMsg and Submit; its FileName
        /// names every file those methods touch.
        /// </summary>
        public ImportFile OutputFile { get; set; }
        public LogicOutlookExtension LogicOutlook { get { return _logicOutlook; } }

        public bool Exported
        {
            get
            {
                try
                {
                    // Reading a user property that was never added throws, which sends control to
                    // the subject-tag fallback below.
                    return MailItem.ItemProperties["exported"].Value;
                }
                catch
                {
                    // Any occurrence of the tag anywhere in the subject counts as exported; the
                    // length check only skips subjects too short to hold it.
                    if (!string.IsNullOrEmpty(MailItem.Subject) && MailItem.Subject.Length >= LogicOutlook.MailItemTag.Length)
                        if (MailItem.Subject.IndexOf(LogicOutlook.MailItemTag) >= 0)
                            return true;
                }
                return false;
            }
            set
            {
                try
                {
                    MailItem.ItemProperties["exported"].Value = value;
                }
                catch
                {
                    // The first assignment throws when the item has no "exported" property yet, so
                    // it is added as a yes/no property and the value is set again.
                    MailItem.ItemProperties.Add("exported", OlUserPropertyType.olYesNo, Type.Missing, Type.Missing);
                    MailItem.ItemProperties["exported"].Value = value;
                }
                finally
                {
                    // Runs after either path: with tag "TAG" and subject "Invoice", the subject
                    // becomes "TAG Invoice", and Save persists both the flag and the subject.
                    if ((LogicOutlook.AutoUpdateEmne) && (UpdateTag))
                    {
                        if (MailItem.Subject.IndexOf(LogicOutlook.MailItemTag) < 0)
                        {
                            MailItem.Subject = LogicOutlook.MailItemTag + " " + MailItem.Subject;
                        }
                    }
                    MailItem.Save();
                }
            }
        }
        private bool FolderSentMail
        {
            get
            {
                if (EmulateSend)
                    return true;
                // Parent folder names are compared in lower case against four fixed names, so
                // "Sent Messages" matches.
                if (!string.IsNullOrEmpty(MailItem.Parent.Name))
                {
                    string p = MailItem.Parent.Name;
                    if ((p.ToLower() == "sent") ||
                        (p.ToLower() == "sendt") ||
                        (p.ToLower() == "sendt post") ||
                        (p.ToLower() == "sent messages"))
                        return true;
                }
                // Falls back to the folder shown in the active explorer, not the item's own
                // folder; that folder counts when it is the default Sent Mail folder or carries
                // one of the same names.
                var i = LogicOutlook.OutlookApp.ActiveExplorer();
                if (
                    (LogicOutlook.MAPINamespace.GetDefaultFolder(OlDefaultFolders.olFolderSentMail).EntryID == i.CurrentFolder.EntryID) ||
                    (i.CurrentFolder.Name.ToLower() == "sent") ||
                    (i.CurrentFolder.Name.ToLower() == "sendt") ||
                    (i.CurrentFolder.Name.ToLower() == "sendt post") ||
                    (i.CurrentFolder.Name.ToLower() == "sent messages"))
                    return true;
                else
                    return false;
            }
        }

        public void SaveMsg()
        {
            // Defaults to the entry ID as file name, while DeleteMsg removes OutputFile.FileName +
            // ".msg", so the two only pair up when SaveMsg(path, OutputFile.FileName) was used.
            SaveMsg(LogicOutlook.DorveroSavFolder.FullName, MailItem.EntryID);
        }
        public void SaveMsg(string path)
        {
            SaveMsg(path, MailItem.EntryID);
        }
        public void SaveMsg(string path, string filename)
        {
            MailItem.SaveAs(Path.Combine(path, filename + ".msg"),
             OlSaveAsType.olMSGUnicode);
        }
        private string HTMLStripBody
        {
            get
            {
                string input = MailItem.HTMLBody;
                // Style and xml blocks are removed first, so their contents are not left behind as
                // text once the generic tag pattern strips the markup.
                input = Regex.Replace(input, "<style>(.|\n)*?</style>", string.Empty);
                input = Regex.Replace(input, @"<xml>(.|\n)*?</xml>", string.Empty);
                input = Regex.Replace(input, @"<(.|\n)*?>", string.Empty);
                input = input.Replace("&nbsp;", string.Empty);
                // Drops leading CR and LF only: "\r\n\r\nHello" becomes "Hello", and a string of
                // nothing but line breaks comes back unchanged.
                for (int i = 0; i < input.Length; i++)
                {
                    if (input[i] != '\r' && input[i] != '\n')
                    {
                        return input.Substring(i);
                    }
                }
                return input;
            }
        }
        public string Subject
        {
            get
            {
                if (!string.IsNullOrEmpty(MailItem.Subject) && MailItem.Subject.Length >= LogicOutlook.MailItemTag.Length)
                {
                    // Returns the text after the tag plus one character, the space the Exported
                    // setter adds: "TAG Hello" gives "Hello", and any text before the tag is
                    // dropped as well.
                    var i = MailItem.Subject.IndexOf(LogicOutlook.MailItemTag);
                    if (i < 0)
                        return MailItem.Subject;
                    else
                        return MailItem.Subject.Substring(Math.Min(i + LogicOutlook.MailItemTag.Length + 1, MailItem.Subject.Length));
                }
                else
                    return MailItem.Subject;
            }
            set
            {
                MailItem.Subject = value;
                // Saves at once, so every assignment writes the item back to the store.
                MailItem.Save();
            }
        }
        private string SMTPAddressForRecipients
        {
            get
            {
                if (!string.IsNullOrEmpty(MailItem.SenderEmailAddress))
                {
                    // A sender address with '@' after its first character is used as it stands,
                    // skipping the recipients.
                    if (MailItem.SenderEmailAddress.IndexOf("@") > 0)
                    {
                        return MailItem.SenderEmailAddress;
                    }
                }
                // Only the first recipient is examined, since every path inside the loop returns;
                // with no recipients the result is empty.
                foreach (Recipient r in MailItem.Recipients)
                {
                    try
                    {
                        return r.PropertyAccessor.GetProperty(PR_SMTP_ADDRESS) as string;
                    }
                    catch (Exception m)
                    {
                        LogicOutlook.OnDebugMessage($"SMTPAddressForRecipients: {m.Message}");
                        if (!string.IsNullOrEmpty(r.Address))
                            return r.Address;
                        else
                            return string.Empty;
                    }
                }
                return string.Empty;
            }
        }
        /// <summary>
        /// Each read queries Outlook again; Receiver reads it up to three times.
        /// </summary>
        private string SmtpAdresse
        {
            get
            {
                var r = string.Empty;
                if (!string.IsNullOrEmpty(MailItem.SenderEmailAddress))
                {
                    // Apostrophes are removed because some sender addresses arrive quoted.
                    r = MailItem.SenderEmailAddress.Replace("'", "");
                }
                // Exchange senders may carry a non-SMTP address, so it is resolved through the
                // Exchange user's primary SMTP address, or read from the address entry's property
                // for other entry types.
                if (!string.IsNullOrEmpty(MailItem.SenderEmailType) && MailItem.SenderEmailType.Equals("EX"))
                {
                    var addrEntry = MailItem.Sender;
                    if (addrEntry == null)
                    {
                        return r;
                    }
                    if (addrEntry.AddressEntryUserType == OlAddressEntryUserType.olExchangeUserAddressEntry ||
                        addrEntry.AddressEntryUserType == OlAddressEntryUserType.olExchangeRemoteUserAddressEntry)
                    {
                        var exchUser = addrEntry.GetExchangeUser();
                        if (exchUser != null)
                        {
                            r = exchUser.PrimarySmtpAddress;
                        }
                    }
                    else
                    {
                        try
                        {
                            return addrEntry.PropertyAccessor.GetProperty(PR_SMTP_ADDRESS) as string;
                        }
                        catch (Exception m)
                        {
                            LogicOutlook.OnDebugMessage($"SmtpAdresse: {m.Message}");
                            return string.Empty;
                        }
                    }
                }
                // An empty value, or one containing "/O" as in an Exchange distinguished name, is
                // replaced by the recipient-based lookup.
                if (string.IsNullOrEmpty(r) || r.IndexOf("/O") > -1)
                {
                    return SMTPAddressForRecipients;
                }
                else
                    return r;

            }
        }
        private string GetNonLocalEmailAdresse()
        {
            return GetNonLocalEmailAdresse(0);
        }
        private string GetNonLocalEmailAdresse(int offset)
        {
            if (string.IsNullOrEmpty(MailItem.Body)) return SmtpAdresse;
            var r = string.Empty;
            // When no "mailto:" follows offset, IndexOf gives -1, which is below offset, so the
            // sender address is returned.
            var i = MailItem.Body.IndexOf("mailto:", offset);
            if ((offset > i) || (MailItem.Body.Length < i)) return SmtpAdresse;
            var ch = i > 0 ? MailItem.Body[i - 1].ToString() : string.Empty;
            i += "mailto:".Length;
            var r2 = string.Empty;
            // The character before "mailto:" picks the closing delimiter; any other character
            // leaves r2 empty, IndexOf("") returns i, so l is 0 and the sender address is used.
            if (ch.Equals("[")) r2 = "]";
            if (ch.Equals("<")) r2 = ">";
            var x = MailItem.Body.IndexOf(r2, i);
            if (x < i) return SmtpAdresse;
            var l = x - i;
            if ((l <= 0) || (MailItem.Body.Length < (i + l))) return SmtpAdresse;
            r = MailItem.Body.Substring(i, l);
            if (string.IsNullOrEmpty(r)) return SmtpAdresse;
            if (r.IndexOf(LogicOutlook.LocalHostDomainName) >= 0) return GetNonLocalEmailAdresse(i);
            return r;
        }
        private string TrimEmailAdresse(string emailAdresse)
        {
            return TrimEmailAdresse(emailAdresse, 0);
        }
        private string TrimEmailAdresse(string emailAdresse, int offset)
        {
            var x = emailAdresse.IndexOf('<', offset);
            if (x < 0) x = emailAdresse.IndexOf('(', offset);
            if (x < 0) return emailAdresse;
            x++;
            var l = emailAdresse.IndexOf('>', x);
            if (l < 0) l = emailAdresse.IndexOf(')', x);
            var r = emailAdresse.Substring(x, l - x);
            var a = r.IndexOf('@');
            if (a >= 0) return r;
            // A bracketed part without '@' is skipped by searching again from its closing bracket.
            return TrimEmailAdresse(emailAdresse, l);
        }
        public bool SaveAttachmentAsync(Attachment attachmentItem, string fileName)
        {
            try
            {
                // Writes into the same folder SaveMsg uses by default; any exception yields false
                // and is not logged.
                attachmentItem.SaveAsFile(Path.Combine(LogicOutlook.DorveroSavFolder.FullName, fileName));
                return true;
            }
            catch { return false; }
        }
        private string Receiver
        {
            get
            {
                var r = SmtpAdresse;
                if (string.IsNullOrEmpty(SmtpAdresse)) return string.Empty;
                // A sender in the local domain is replaced by a non-local mailto address from the
                // body; if that lookup only finds the local sender again, the result is cleared.
                if (SmtpAdresse.IndexOf(LogicOutlook.LocalHostDomainName) >= 0)
                {
                    r = GetNonLocalEmailAdresse();
                    if (!string.IsNullOrEmpty(r))
                    {
                        if (r.IndexOf(LogicOutlook.LocalHostDomainName) >= 0)
                            r = string.Empty;
                    }
                }

                // For sent items a value without '@' after its first character is cleared, so no
                // display name or Exchange path is exported as the receiver.
                if (FolderSentMail)
                {
                    if (!(r.IndexOf("@") > 0))
                        r = string.Empty;
                }
                return TrimEmailAdresse(r);
            }
        }
        private bool ValidDocumentNumber(string doc)
        {
            // At least five characters, of which the last four must parse as an int: "AB12345"
            // passes, "ABCDE" fails.
            if (doc.Length < 5)
                return false;
            var r = 0;
            return int.TryParse(doc.Substring(doc.Length - 4), out r);
        }
        private string GetDorveroDocumentId() => GetDorveroDocumentId(0);
        private string GetDorveroDocumentId(int offset)
        {
            var i = 0;
            var r = 0;
            var x = "> ! ";
            if (string.IsNullOrEmpty(MailItem.Body)) return string.Empty;
            // The candidate runs from after "> ! " up to the next CR, space or end of body: "x > !
            // AB12345\r\n" gives "AB12345".
            i = MailItem.Body.IndexOf(x, offset);
            r = i + x.Length;
            for (; r < MailItem.Body.Length; r++)
            {
                if (MailItem.Body[r] == '\r' || MailItem.Body[r] == ' ')
                {
                    break;
                }
            }
            // A missing marker gives i = -1 and an empty result; a marker at position 0 is
            // rejected too, since i must be above 0.
            if (i > 0 && r > 0)
            {
                var l = r - (i + x.Length);
                var a = MailItem.Body.Substring(i + x.Length, l);
                if (!ValidDocumentNumber(a))
                    return GetDorveroDocumentId(i + x.Length);
                else
                    return a;
            }
            else
                return string.Empty;
        }
        /// <summary>
        /// Velger hele filnavnet som skal benyttet for alle filene som skal importeres til Dorvero
        /// </summary>
        /// <param name="versionId">Det finnes følgende versjoner aktuelle versjoner. Hvis den har verdi 0, så vil Outlook Udtræk automatisk utpeke hvilket versjont det benyttes. 1: vanlig uten vedlegg; 2: vanlig med vedlegg; 3: faktura; 4: sendt tekst uten vedlegg; 5: sendt tekst med vedlegg; 6: gitt versjon; 7: betalingsforespørsel</param>
        /// <param name="useBillingInformation">Hent Dok ref fra fakturainformasjon</param>
        /// <param name="extraction">Ekstraksjon som skal settes i intern beskrivelse</param>
        /// <param name="employeeInitials">Ansatte initaler som skal settes i inn datafeltet ansvarlig</param>
        /// <param name="fileName">Filnavnet som skal benyttes for alle filene som skal importeres til Dorvero</param>
        public void ExportMail(int versionId, bool useBillingInformation, string extraction, string employeeInitials, string fileName)
        {
            OutputFile.VersionId = versionId;
            // The steps run in order and later ones win: a sent item becomes 4 unless 6 was given,
            // billing information then forces 3 even over 6, and a remaining 0 becomes 2.
            if ((FolderSentMail) && (OutputFile.VersionId != 6))
                OutputFile.VersionId = 4;

            if (useBillingInformation && !string.IsNullOrEmpty(MailItem.BillingInformation))
                OutputFile.VersionId = 3;

            if (OutputFile.VersionId == 0)
                OutputFile.VersionId = 2;
            OutputFile.ReceiverEmailAdreese = Receiver;
            OutputFile.EmployeeInitials = employeeInitials;
            OutputFile.DocumentTypeId = 32; // Incommen mail
            if (FolderSentMail) OutputFile.DocumentTypeId = 34;
            OutputFile.AttachmentsTypeId = 30;
            // The first attachment type whose Extraction matches is used; no match, or an Id of
            // zero or below, keeps 30.
            var f = LogicOutlook.AttachmentTypes.Find(x => x.Extraction.Equals(extraction));
            if (f != null)
                OutputFile.AttachmentsTypeId = f.Id;
            if (OutputFile.AttachmentsTypeId <= 0)
                OutputFile.AttachmentsTypeId = 30;
            OutputFile.ReceivedTime = MailItem.ReceivedTime;
            // Sent items use the creation time, since they have no received time of their own.
            if (FolderSentMail) OutputFile.ReceivedTime = MailItem.CreationTime;
            // Takes the raw subject, including any tag, not the tag-stripped Subject property.
            OutputFile.Subject = MailItem.Subject;
            OutputFile.Body = MailItem.Body;
            OutputFile.DocumentRef = GetDorveroDocumentId();
            if (useBillingInformation)
            {
                if (MailItem.BillingInformation != null)
                    OutputFile.DocumentRef = MailItem.BillingInformation;
            }
            OutputFile.FileTypeExtension = extraction;
            OutputFile.FileName = fileName;
        }
        public async Task<bool> SaveMeo()
        {
            return await SaveMeo(LogicOutlook.DorveroUdFolder.FullName);
        }
        public async Task<bool> SaveMeo(string path)
        {
            // Returns false without writing while FileName is empty, which is the case until
            // ExportMail has run.
            if (string.IsNullOrEmpty(OutputFile.FileName)) return false;
            // FileMode.Create overwrites a record left from an earlier export of the same name.
            using (var fileStream = new FileStream(Path.Combine(path, OutputFile.FileName + ".meo"), FileMode.Create, FileAccess.ReadWrite, FileShare.ReadWrite))
            using (var streamWriter = new StreamWriter(fileStream, Encoding.Default))
            {
                // The version is zero-padded to three digits, so 4 is written as "Version=004";
                // the body goes last because it can span many lines.
                await streamWriter.WriteLineAsync(string.Format("Version={0:D3}", OutputFile.VersionId));
                await streamWriter.WriteLineAsync(OutputFile.ReceiverEmailAdreese);
                await streamWriter.WriteLineAsync(OutputFile.DocumentInfomarion);
                await streamWriter.WriteLineAsync(OutputFile.DorveroReceivedTime);
                await streamWriter.WriteLineAsync(OutputFile.Subject);
                await streamWriter.WriteLineAsync(OutputFile.DocumentRef);
                await streamWriter.WriteLineAsync(OutputFile.Body);
            }
            return true;
        }
        public void DeleteMeo()
        {
            DeleteMeo(LogicOutlook.DorveroUdFolder.FullName);
        }
        public void DeleteMeo(string path)
        {
            try
            {
                // File.Delete does not throw for a missing file, so only errors such as a bad path
                // or a locked file reach the log.
                File.Delete(Path.Combine(path, OutputFile.FileName + ".meo"));
            }
            catch (Exception m) { LogicOutlook.OnDebugMessage($"DeleteMeo: {m.ToString()}"); }
        }
        public void DeleteMsg()
        {
            DeleteMsg(LogicOutlook.DorveroSavFolder.FullName);
        }
        public void DeleteMsg(string path)
        {
            try
            {
                File.Delete(Path.Combine(path, OutputFile.FileName + ".msg"));
            }
            catch (Exception m) { LogicOutlook.OnDebugMessage($"DeleteMsg: {m.ToString()}"); }
        }
        public bool Submit()
        {
            return Submit(LogicOutlook.DorveroUdFolder.FullName);
        }
        public bool Submit(string path)
        {
            try
            {
                // File.Move fails when the target exists, so an earlier "merat" file is removed
                // first: FileName "abc" turns "abc.meo" into "meratabc.meo".
                if (File.Exists(Path.Combine(path, "merat" + OutputFile.FileName + ".meo")))
                    File.Delete(Path.Combine(path, "merat" + OutputFile.FileName + ".meo"));
                File.Move(Path.Combine(path, OutputFile.FileName + ".meo"), Path.Combine(path, "merat" + OutputFile.FileName + ".meo"));
                // Only reached after the move succeeded, so a failed rename leaves the item
                // unmarked; the Exported setter already saves the item.
                Exported = true;
                MailItem.Save();
                return true;
            }
            catch { return false; }
        }
    }
}
