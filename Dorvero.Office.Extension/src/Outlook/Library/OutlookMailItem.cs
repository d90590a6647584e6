/*
 * Wraps an Outlook MailItem for export. It works out the counterpart address, the document
 * reference and a version number, and fills an ImportFile that is written as a .meo text file. A
 * typical sequence is ExportMail to fill OutputFile, then SaveMeo to write OutputFile.FileName
 * plus ".meo". SaveMsg optionally adds a .msg copy. Submit renames the .meo with a "merat" prefix
 * and marks the mail as exported. LogicOutlookExtension supplies the default folders, the subject
 * tag and the local domain name used to skip internal addresses.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Microsoft.Office.Interop.Outlook;

namespace Dorvero.Office.Extension.Outlook.Library
{
    /// <summary>
    /// Outlook email
    /// </summary>
    public class OutlookMailItem
    {
        #region variables
        private LogicOutlookExtension _logicOutlook;
        /// <summary>
        /// Property tag passed to PropertyAccessor.GetProperty when an SMTP address is read from a
        /// recipient or address entry.
        /// </summary>
        private const string PR_SMTP_ADDRESS = "http://schemas.microsoft.com/mapi/proptag/0x39FE001E";
        #endregion
        #region properties
        /// <summary>
        /// When true the mail is treated as sent regardless of its folder; see FolderSentMail.
        /// </summary>
        bool EmulateSend { get; set; }

        MailItem MailItem { get; set; }
        /// <summary>
        /// Setting this to false stops the Exported setter from prefixing the subject with the tag.
        /// </summary>
        public bool UpdateTag { get; set; } = true;

        /// <summary>
        /// OutlookMailItem constructor
        /// </summary>
        /// <param name="logicOutlook"></param>
        /// <param name="mailitem"></param>
        public OutlookMailItem(LogicOutlookExtension logicOutlook, MailItem mailitem)
        {
            _logicOutlook = logicOutlook ??
                throw new ArgumentNullException("LogicOutlookExtension");
            // OutputFile is created here but only filled later by ExportMail; its Subject setter
            // relies on LogicOutlook.
            OutputFile = new ImportFile(LogicOutlook);

            MailItem = mailitem;
        }

        /// <summary>
        /// OutlookMailItem constructor
        /// </summary>
        /// <param name="logicOutlook"></param>
        /// <param name="mailitem"></param>
        /// <param name="emulateSend"></param>
        public OutlookMailItem(LogicOutlookExtension logicOutlook, MailItem mailitem, bool emulateSend) : this(logicOutlook, mailitem)
        {
            EmulateSend = emulateSend;
        }

        public ImportFile OutputFile { get; set; }

        /// <summary>
        /// Logic Outlook wrapper
        /// </summary>
        public LogicOutlookExtension LogicOutlook
        {
            get
            {
                return _logicOutlook;
            }
        }

        /// <summary>
        /// Mark email item as exported to dorvero
        /// </summary>
        /// <value>
        /// Exported as true
        /// </value>
        public bool Exported
        {
            get
            {
                try
                {
                    // Reads the exported user property. If that read fails, a subject containing
                    // the tag counts as the exported mark instead.
                    return MailItem.ItemProperties["exported"].Value;
                }
                catch
                {

                    string tmpSubject = MailItem.Subject;

                    if (!string.IsNullOrEmpty(tmpSubject) && tmpSubject.Length >= LogicOutlook.MailItemTag.Length &&
                        tmpSubject.IndexOf(LogicOutlook.MailItemTag) >= 0)
                    {
                        return true;
                    }

                    return false;
                }

            }

            set
            {
                try
                {
                    // Creates the yes/no user property on first use. The finally block then adds
                    // the tag to the subject when AutoUpdateEmne and UpdateTag are set and the tag
                    // is absent, and it saves the mail whichever branch ran.
                    MailItem.ItemProperties["exported"].Value = value;
                }
                catch
                {
                    MailItem.ItemProperties.Add("exported", OlUserPropertyType.olYesNo, Type.Missing, Type.Missing);
                    MailItem.ItemProperties["exported"].Value = value;
                }
                finally
                {

                    if (LogicOutlook.AutoUpdateEmne && UpdateTag && MailItem.Subject.IndexOf(LogicOutlook.MailItemTag) < 0)
                    {
                        MailItem.Subject = LogicOutlook.MailItemTag + " " + MailItem.Subject;
                    }

                    MailItem.Save();
                }

            }
        }

        private bool FolderSentMail
        {

            // The mail counts as sent in three cases: EmulateSend is set; its parent folder has
            // one of the listed names, compared in lower case; or the active explorer shows the
            // default Sent Mail folder or a folder with one of those names. The last case depends
            // on which folder the user is viewing, not only on where the mail is.
            get
            {
                if (EmulateSend)
                {
                    return true;
                }

                if (!string.IsNullOrEmpty(MailItem.Parent.Name))
                {
                    string folderName = MailItem.Parent.Name;

                    if (folderName.ToLower() == "sent" ||
                        folderName.ToLower() == "sendt" ||
                        folderName.ToLower() == "sendt post" ||
                        folderName.ToLower() == "sent messages")

                    {
                        return true;
                    }

                }

                Explorer explorer = LogicOutlook.OutlookApp.ActiveExplorer();

                if (LogicOutlook.MAPINamespace.GetDefaultFolder(OlDefaultFolders.olFolderSentMail).EntryID == explorer.CurrentFolder.EntryID ||
                    explorer.CurrentFolder.Name.ToLower() == "sent" ||
                    explorer.CurrentFolder.Name.ToLower() == "sendt" ||
                    explorer.CurrentFolder.Name.ToLower() == "sendt post" ||
                    explorer.CurrentFolder.Name.ToLower() == "sent messages")
                {
                    return true;
                }

                return false;
            }

        }


        /// <summary>
        /// Save email item
        /// </summary>
        public void SaveMsg()
        {
           // The default file name is the item's EntryID, saved as a Unicode .msg in
           // DorveroSavFolder.
           SaveMsg(LogicOutlook.DorveroSavFolder.FullName, MailItem.EntryID);
        }

        /// <summary>
        /// Save email item with file name
        /// </summary>
        /// <param name="path"></param>
        public void SaveMsg(string path)
        {
            SaveMsg(path, MailItem.EntryID);
        }

        /// <summary>
        /// Save email item
        /// </summary>
        /// <param name="path">File path</param>
        /// <param name="filename">File name</param>
        public void SaveMsg(string path, string filename)
        {
            // ".msg" is appended here, so callers pass the name without an extension.
            MailItem.SaveAs(Path.Combine(path, filename + ".msg"), OlSaveAsType.olMSGUnicode);
        }

        /// <summary>
        /// Strip HTML Body
        /// </summary>
        private string HTMLStripBody
        {
            get
            {
                string htmlBody = MailItem.HTMLBody;

                // Style and xml blocks are removed with their contents before the general tag
                // pattern runs, which would otherwise leave their text behind. Lazy matching ends
                // each block at its first closing tag.
                htmlBody = Regex.Replace(htmlBody, "<style>(.|\n)*?</style>", string.Empty);
                htmlBody = Regex.Replace(
                       htmlBody,
                       @"<xml>(.|\n)*?</xml>",           // find two strings of <xml>...</xml> between which anything can exist
                       string.Empty                      // replace matched strings with string.Empty
                    );

                htmlBody = Regex.Replace(htmlBody, "<(.|\n)*?>", string.Empty);
                htmlBody = htmlBody.Replace("&nbsp;", string.Empty);

                // Leading CR and LF characters are skipped; a body made only of them is returned
                // unchanged.
                for (int i = 0; i < htmlBody.Length; i++)
                {
                    if (htmlBody[i] != '\r' && htmlBody[i] != '\n')
                        return htmlBody.Substring(i);
                }

                return htmlBody;
            }
        }

        /// <summary>
        /// Email Subject
        /// </summary>
        /// <remarks>
        /// <para/>
        /// Example:
        /// <para/>
        /// Input: >> Dorvero: Delete this tag
        /// <para/>
        /// Ouput:
        /// <para/>
        /// Subject: Delete this tag
        /// </remarks>
        public string Subject
        {
            get
            {
                string tmpSubject = MailItem.Subject;

                if (!string.IsNullOrEmpty(tmpSubject) && tmpSubject.Length >= LogicOutlook.MailItemTag.Length)
                {
                    int foundIndex = tmpSubject.IndexOf(LogicOutlook.MailItemTag);
                    if (foundIndex < 0)
                    {
                        return tmpSubject;
                    }

                    // Drops the text up to and including the tag and one following character: with
                    // tag "[T]", "RE: [T] Offer" gives "Offer". Math.Min keeps the start inside
                    // the string, so a subject that is only the tag gives "".
                    return tmpSubject.Substring(Math.Min(foundIndex + LogicOutlook.MailItemTag.Length + 1, tmpSubject.Length));
                }

                return tmpSubject;
            }
            set
            {

                // Writes the value as given, tag included if present, and saves the mail
                // immediately.
                MailItem.Subject = value;
                MailItem.Save();
              
            }
        }

        private string SMTPAddressForRecipients
        {
            // Prefers the sender address when it has '@' after its first character. Otherwise only
            // the first recipient is examined: its SMTP property is returned (null if not a
            // string) or, if that read throws, its Address. With no recipients the result is "".
            get
            {

                if (!string.IsNullOrEmpty(MailItem.SenderEmailAddress) && MailItem.SenderEmailAddress.IndexOf("@") > 0)
                {
                    return MailItem.SenderEmailAddress;
                }

                foreach (Recipient recipient in MailItem.Recipients)
                {
                    try
                    {
                        return (recipient.PropertyAccessor.GetProperty(PR_SMTP_ADDRESS) as string);

                    }
                    catch (Exception e)
                    {
                        LogicOutlook.OnDebugMessage("SMTPAddressForRecipients: "+e.Message);

                        if (!string.IsNullOrEmpty(recipient.Address))
                        {
                            return recipient.Address;
                        }
                        return string.Empty;
                    }

                }



                return string.Empty;
            }
        }

        private string SmtpAdresse
        {
            // Starts from SenderEmailAddress with apostrophes removed. For "EX" senders, an
            // Exchange user or remote user gives its primary SMTP address, while any other entry
            // type returns the SMTP property directly, or "" if that read fails. A result that is
            // empty or still contains "/O" falls back to SMTPAddressForRecipients.
            get
            {
                string tmpSender = string.Empty;

                if (!string.IsNullOrEmpty(MailItem.SenderEmailAddress))
                {
                    tmpSender = MailItem.SenderEmailAddress.Replace("'", "");

                }

                if (!string.IsNullOrEmpty(MailItem.SenderEmailType) && MailItem.SenderEmailType.Equals("EX"))
                {
                    AddressEntry oAE = MailItem.Sender;

                    if (oAE == null)
                    {
                        return tmpSender;
                    }


                    if (oAE.AddressEntryUserType == OlAddressEntryUserType.olExchangeUserAddressEntry ||
                        oAE.AddressEntryUserType == OlAddressEntryUserType.olExchangeRemoteUserAddressEntry)
                    {
                        ExchangeUser oExchUser = oAE.GetExchangeUser();
                        if (oExchUser != null)
                        {
                            tmpSender = oExchUser.PrimarySmtpAddress;
                        }
                    }
                    else
                    {
                        try
                        {
                            return (oAE.PropertyAccessor.GetProperty(PR_SMTP_ADDRESS) as string);

                        }
                        catch (Exception e)
                        {
                            LogicOutlook.OnDebugMessage("SmtpAdresse: " + e.Message);
                            return string.Empty;
                        }
                    }


                }

                if (string.IsNullOrEmpty(tmpSender) || tmpSender.IndexOf("/O") > -1)
                {
                    return SMTPAddressForRecipients;
                }

                return tmpSender;
            }
        }

        private string GetNonLocalEmailAdresse()
        {
            return GetNonLocalEmailAdresse(0);
        }


        private string GetNonLocalEmailAdresse(int offset)
        {
            if (string.IsNullOrEmpty(MailItem.Body))
                return SmtpAdresse;

            string body = MailItem.Body;
            string returnValue = string.Empty;


      
            int foundIndex = body.IndexOf("mailto:", offset);
            // IndexOf returns -1 when nothing is found, which is below any offset of zero or more
            // and ends the search.
            if (offset > foundIndex || body.Length < foundIndex)
            {
                return SmtpAdresse;
            }

            string foundOperandStart;

            if (foundIndex > 0)
            {
                foundOperandStart = body[foundIndex - 1].ToString();
            }
            else
            {
                foundOperandStart = string.Empty;
            }
           

            foundIndex = foundIndex + "mailto:".Length;

            string foundOperanEnd = string.Empty;

            if (foundOperandStart.Equals("["))
            {
                foundOperanEnd = "]";
            }

            if (foundOperandStart.Equals("<"))
            {
                foundOperanEnd = ">";
            }

            // With any other preceding character foundOperanEnd is empty and IndexOf finds it at
            // foundIndex itself. The length is then zero and SmtpAdresse is returned, so only
            // bracketed mailto links are used.
            int lengthIndex = body.IndexOf(foundOperanEnd, foundIndex);
            if (lengthIndex < foundIndex)
            {
                return SmtpAdresse;
            }

            int lengthRecipent = lengthIndex - foundIndex;
            if (lengthRecipent <= 0 || body.Length < foundIndex + lengthRecipent)
            {
                return SmtpAdresse;
            }

            returnValue = body.Substring(foundIndex, lengthRecipent);


            if (string.IsNullOrEmpty(returnValue))
            {
                return SmtpAdresse;
            }

            if (returnValue.IndexOf(LogicOutlook.LocalHostDomainName) >= 0)
            {
                return GetNonLocalEmailAdresse(foundIndex);
            }

            return returnValue;

        }

        private string TrimEmailAdresse(string emailAdresse)
        {
            return TrimEmailAdresse(emailAdresse, 0);
        }

        private string TrimEmailAdresse(string emailAdresse, int offset)
        {

            int indexStart = emailAdresse.IndexOf('<', offset);

            if (indexStart < 0)
            {
                indexStart = emailAdresse.IndexOf('(', offset);
            }

            if (indexStart < 0)
            {
                return emailAdresse;
            }

            indexStart++;
  

            int indexLengt = emailAdresse.IndexOf('>', indexStart);

            if (indexLengt < 0)
            {
                indexLengt = emailAdresse.IndexOf(')', indexStart);
            }

            if (indexLengt < 0)
            {
                return emailAdresse;
            }

            string tmpSender = emailAdresse.Substring(indexStart, indexLengt - indexStart);

            if (tmpSender.IndexOf('@') >= 0)
            {
                return tmpSender;
            }

            return TrimEmailAdresse(emailAdresse, indexLengt);

        }

        /// <summary>
        /// Save attachment from email
        /// </summary>
        /// <param name="attachmentItem"></param>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public bool SaveAttachmentAsync(Microsoft.Office.Interop.Outlook.Attachment attachmentItem, string fileName)
        {
            // Runs synchronously into DorveroSavFolder and reports any failure as false instead of
            // throwing.
            try
            {
                attachmentItem.SaveAsFile(Path.Combine(LogicOutlook.DorveroSavFolder.FullName, fileName));
                return true;
            }
            catch
            {
                return false;
            }


        }

        private string Receiver
        {
            // Picks the address written to the .meo. This is the sender's SMTP address or, when
            // that is in the local domain, a non-local mailto address from the body, cleared if it
            // is still local. For sent mail, anything without '@' after its first character is
            // cleared. The result is finally reduced to the bracketed address by TrimEmailAdresse.
            get
            {
                string tmpSender = SmtpAdresse;

                if (string.IsNullOrEmpty(SmtpAdresse))
                {
                    return string.Empty;
                }

                if (SmtpAdresse.IndexOf(LogicOutlook.LocalHostDomainName) >= 0)
                {
                    tmpSender = GetNonLocalEmailAdresse();

                    if (!string.IsNullOrEmpty(tmpSender) && tmpSender.IndexOf(LogicOutlook.LocalHostDomainName) >= 0)
                    {
                        tmpSender = string.Empty;
                    }

                }

                if (FolderSentMail)
                {
                    if (tmpSender.IndexOf("@") <= 0)
                    {
                        tmpSender = string.Empty;
                    }
                }

                return TrimEmailAdresse(tmpSender);



            }

        }


        /// <summary>
        /// Accepts text of at least five characters whose last four parse as an int: "AB1234"
        /// passes, "1234" does not.
        /// </summary>
        private bool ValidDocumentNumber(string doc)
        {

            if (doc.Length < 5)
            {
                return false;
            }

            int tmpValue;

            return int.TryParse(doc.Substring(doc.Length - 4), out tmpValue);



        }

        private string GetDorveroDocumentId()
        {
           return GetDorveroDocumentId(0);
        }

        /// <summary>
        /// Looks in the body for the marker "&gt; ! " and takes the text after it up to the next
        /// CR, space or end of body. If that text fails ValidDocumentNumber, the search continues
        /// after the marker. For example, "x &gt; ! AB1234\r\n" yields "AB1234". When no marker is
        /// found, the result is an empty string.
        /// </summary>
        private string GetDorveroDocumentId(int offset)
        {
            int foundIndex = 0;
            int foundLenthChar = 0;
            string foundOperand = "> ! ";

            if (string.IsNullOrEmpty(MailItem.Body))
                return string.Empty;

            foundIndex = MailItem.Body.IndexOf(foundOperand, offset);
            foundLenthChar = foundIndex + foundOperand.Length;

            for (; foundLenthChar < MailItem.Body.Length; foundLenthChar++)
            {
                if (MailItem.Body[foundLenthChar] == '\r' || MailItem.Body[foundLenthChar] == ' ')
                {
                    break;
                }
            }

            if (foundIndex > 0 && foundLenthChar > 0)
            {
                int foundLenth = foundLenthChar - (foundIndex + foundOperand.Length);

                string docNumber = MailItem.Body.Substring(foundIndex + foundOperand.Length, foundLenth);


                if (!ValidDocumentNumber(docNumber))
                {
                    return GetDorveroDocumentId(foundIndex + foundOperand.Length);
                }

                return docNumber;


            }

            return string.Empty;
        }

        /// <summary>
        /// Export email item as MEO
        /// </summary>
        /// <param name="versionId">MEO version</param>
        /// <param name="useBillingInformation">Use email Billinginformation as doc nr.</param>
        /// <param name="extraction">File extraction</param>
        /// <param name="employeeInitials">Employee initials for SAV procesningen 'SAVMAIL'</param>
        /// <param name="fileName">e-mail (MSG) and attachment (MEO) file name</param>
        public void ExportMail(int versionId,bool useBillingInformation, string extraction, string employeeInitials, string fileName)
        {
            // Version rules apply in order. Sent mail turns anything but 6 into 4. With
            // useBillingInformation, a non-empty BillingInformation overrides with 3. A remaining
            // 0 becomes 2. For example, versionId 0 on incoming mail without billing information
            // gives 2, and versionId 6 on sent mail stays 6.
            OutputFile.VersionId = versionId;

            if (FolderSentMail)
            {
                if (OutputFile.VersionId != 6)
                {
                    OutputFile.VersionId = 4;
                }
                
            }

            if (useBillingInformation && !string.IsNullOrEmpty(MailItem.BillingInformation) )
            {
                OutputFile.VersionId= 3;
            }
            
            if (OutputFile.VersionId == 0)
            {
                OutputFile.VersionId = 2;
            }

            OutputFile.ReceiverEmailAdreese = Receiver;

            OutputFile.EmployeeInitials = employeeInitials;


            OutputFile.DocumentTypeId = 32; //Email

            if (FolderSentMail)
            {
                OutputFile.DocumentTypeId = 34; //Outgoing Email

            }


            OutputFile.AttachmentsTypeId = 30;

            // The type comes from the first AttachmentTypes entry whose Extraction equals the
            // extension exactly. No match, or an id of zero or less, keeps 30.
            AttachmentType at = LogicOutlook.AttachmentTypes.Find(
                delegate (AttachmentType x)
                {
                    return x.Extraction.Equals(extraction);
                });

            if (at != null)
            {
                OutputFile.AttachmentsTypeId = at.Id;
            }
            if (OutputFile.AttachmentsTypeId <= 0)
            {
                OutputFile.AttachmentsTypeId = 30;
            }

            OutputFile.ReceivedTime = MailItem.ReceivedTime;
            // Sent mail uses its creation time instead of the received time.
            if (FolderSentMail)
            {
                OutputFile.ReceivedTime = MailItem.CreationTime;

            }

            // The ImportFile setter strips the tag from the subject, and the Body getter later
            // compares the body against that stripped value.
            OutputFile.Subject = MailItem.Subject;
            OutputFile.Body = MailItem.Body;

            OutputFile.DocumentRef = GetDorveroDocumentId();
            // A non-null BillingInformation replaces the reference found in the body even when it
            // is empty, while the version rule above requires it to be non-empty.
            if (useBillingInformation && MailItem.BillingInformation != null)
            {
                OutputFile.DocumentRef = MailItem.BillingInformation;
            }

            OutputFile.FileTypeExtension = extraction;
            OutputFile.FileName = fileName;

        }

        /// <summary>
        /// Generate and save MEO
        /// </summary>
        /// <returns></returns>
        public async Task<bool> SaveMeo()
        {

            return await SaveMeo(LogicOutlook.DorveroUdFolder.FullName);

        }


        /// <summary>
        /// Generate and save MEO
        /// </summary>
        /// <returns></returns>
        public async Task<bool> SaveMeo(string path)
        {

            // Without a file name nothing is written and false is returned. Otherwise any existing
            // file is replaced and written in the system default encoding. Lines follow this
            // order: version as three digits (e.g. "Version=002"), receiver, document info,
            // received time, subject, reference, then the body, which may span several lines.
            if (string.IsNullOrEmpty(OutputFile.FileName))
            {
                return false;
            }

            using (FileStream sourceStream = new FileStream(Path.Combine(path, OutputFile.FileName + ".meo"), FileMode.Create, FileAccess.ReadWrite, FileShare.ReadWrite))
            using (StreamWriter protocol = new StreamWriter(sourceStream, Encoding.Default))
            {

                await protocol.WriteLineAsync(string.Format("Version={0:D3}", OutputFile.VersionId));
                await protocol.WriteLineAsync(OutputFile.ReceiverEmailAdreese);
                await protocol.WriteLineAsync(OutputFile.DocumentInfomarion);
                await protocol.WriteLineAsync(OutputFile.DorveroReceivedTime);
                await protocol.WriteLineAsync(OutputFile.Subject);
                await protocol.WriteLineAsync(OutputFile.DocumentRef);
                await protocol.WriteLineAsync(OutputFile.Body);
            }

            return true;

        }

        public void DeleteMeo()
        {
            DeleteMeo(LogicOutlook.DorveroUdFolder.FullName);
        }

        public void DeleteMeo(string path)
        {
            // File.Delete does nothing for a missing file; any other error is only logged through
            // OnDebugMessage.
            try
            {
                File.Delete(Path.Combine(path, OutputFile.FileName + ".meo"));
            }
            catch(Exception e)
            {
                LogicOutlook.OnDebugMessage("DeleteMeo: "+e.ToString());
            }
            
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
            catch(Exception e)
            {
                LogicOutlook.OnDebugMessage("DeleteMsg: " + e.ToString());
            }
           

        }

        /// <summary>
        /// Submit MEO
        /// </summary>
        /// <returns></returns>
        public bool Submit()
        {

            return Submit(LogicOutlook.DorveroUdFolder.FullName);
        }

        /// <summary>
        /// Submit MEO
        /// </summary>
        /// <returns></returns>
        public bool Submit(string path)
        {
            // Renames name.meo to "merat" + name.meo, deleting an older submitted file first. It
            // then marks the mail exported, which may retag the subject, and saves it. Any
            // exception, including a missing .meo, gives false; if the rename succeeded but
            // marking failed, the file stays renamed.
            try
            {
                if (File.Exists(Path.Combine(path, "merat" + OutputFile.FileName + ".meo")))
                {
                    File.Delete(Path.Combine(path, "merat" + OutputFile.FileName + ".meo"));
                }

                File.Move(Path.Combine(path, OutputFile.FileName + ".meo"), Path.Combine(path, "merat" + OutputFile.FileName + ".meo"));

                Exported = true;

                MailItem.Save();
                return true;
            }
            catch
            {
                return false;
            }


        }


        #endregion

    }
}
