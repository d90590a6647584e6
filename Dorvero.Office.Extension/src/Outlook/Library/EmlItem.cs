/*
 * Turns a saved .eml message file into plain properties (recipients, subject, bodies) and a list
 * of Attachment objects, each given the file's directory. The constructor reads the raw bytes,
 * re-encodes them from ISO-8859-1 to UTF-8 and splits them into lines held in FileData. Callers
 * then run one of two BreakDown overloads. The MimeKit overload copies fields from an already
 * parsed MimeMessage. The obsolete overload walks FileData line by line with a set of flags. Both
 * skip an attachment whose file name is already in the list.
 */
using MimeKit;

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace Dorvero.Office.Extension.Outlook.Library
{
    public class EmlItem
    {
        /// <summary>
        /// Lines of the file with any trailing '\r' removed; filled by the constructor and read by
        /// the parameterless BreakDown.
        /// </summary>
        private List<string> FileData { get; set; } = new List<string>();
        private FileInfo InputFile { get; set; }
        /// <summary>
        /// Filled by BreakDown. File names stay unique within the list because both overloads check
        /// with Find before adding.
        /// </summary>
        public List<Attachment> Attachment { get; private set; } = new List<Attachment>();


        public string To { get; private set; }
        public string Cc { get; private set; }
        public string Bcc { get; private set; }
        public string DocumentNumber { get; private set; }
        public string Subject { get; private set; }
        public string TextBody { get; private set; }
        public string HtmlBody { get; private set; }

        public EmlItem(string fileName)
        {
            InputFile = new FileInfo(fileName);
            // The document number is the bare file name: "12345.eml" yields "12345".
            DocumentNumber = InputFile.Name.Substring(0, InputFile.Name.Length - InputFile.Extension.Length);
            // FileShare.ReadWrite lets the file be opened while another process still has it open
            // for writing.
            using (FileStream emlfile = new FileStream(Path.Combine(InputFile.Directory.FullName, InputFile.Name), FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                try
                {
                    var b = new byte[emlfile.Length];
                    var n = 0;
                    while (n < b.Length) n += emlfile.Read(b, n, b.Length - n);
                    // ISO-8859-1 maps each byte to exactly one character, so every byte decodes.
                    // The text is then re-encoded as UTF-8 and decoded again below.
                    var convertedBytes = Encoding.Convert(Encoding.GetEncoding("iso-8859-1"), Encoding.UTF8, b);

                    // Splitting on '\n' and then trimming a trailing '\r' handles both CRLF and LF
                    // endings. A file ending in a newline yields a final empty line.
                    var x = Encoding.UTF8.GetString(convertedBytes).Split('\n');
                    foreach (var item in x)
                    {
                        if (item.EndsWith("\r"))
                            FileData.Add(item.Substring(0, item.Length - 1));
                        else
                            FileData.Add(item);
                    }
                }
                finally
                {
                    emlfile.Close();
                    emlfile.Dispose();
                }
            }
        }

        /// <summary>
        /// Copies addresses, subject and bodies from a message already parsed by MimeKit. Each
        /// address list is rendered with its own ToString. TextBody or HtmlBody may be null when
        /// the message has no such part.
        /// </summary>
        public void BreakDown(MimeMessage mailItem)
        {

            To = mailItem.To.ToString();
            Cc = mailItem.Cc.ToString();
            Bcc = mailItem.Bcc.ToString();
            Subject = mailItem.Subject;
            TextBody = mailItem.TextBody;
            HtmlBody = mailItem.HtmlBody;

            // Only leaf MimePart entries are examined. A part counts as an attachment when it is
            // marked as one or carries a Content-Id, which also takes in inline parts.
            foreach (var attachment in mailItem.BodyParts.OfType<MimePart>())
            {
                if (attachment.IsAttachment || !string.IsNullOrEmpty(attachment.ContentId))
                {
                    string base64 = GetAttachmentBase64(attachment);
                    // An inline part without a file name is saved under its content id.
                    string fileName = attachment.FileName ?? attachment.ContentId;
                    // A part whose name matches one already collected is dropped, so the first
                    // occurrence wins.
                    if (Attachment.Find(x => x.Filename == fileName) == null)
                        Attachment.Add(new Attachment(fileName, base64, InputFile.Directory.FullName, attachment.ContentId, attachment.ContentType.MimeType));
                }
            }
        }
        /// <summary>
        /// Leest de attributen van een .eml bestand om naar een Attachment Object
        /// </summary>
        [Obsolete]
        public void BreakDown()
        {

            // These locals hold the attachment currently being read and the flags of a line-driven
            // state machine. A Content-Type line marks a plain-text, HTML or image part. The first
            // empty line after it starts that part's content. A line beginning with the part
            // separator saves a finished attachment and resets everything.
            String aName = null;
            String ContentID = null;
            String ContentBase64 = null;
            String ContentMimeType = null;

            string M = string.Empty;
            string S = string.Empty;
            string D = string.Empty;
            bool isTextBody = false;
            bool isHtmlBody = false;
            bool isAttachmentBodyTag = false;
            bool isAttachmentContentTypeItem = false;
            bool isHtmlBodyTag = false;
            bool isAttachmentBase64ContentItem = false;
            M += DateTime.Now.ToLongTimeString() + " - Start " + Environment.NewLine;
            for (int i = 0; i < FileData.Count; i++)
            {
                M += DateTime.Now.ToLongTimeString() + " - Run: " + i.ToString() + Environment.NewLine;
                var line = FileData[i].ToString() as string;
                D = "------_=_NextPart_Dorvero_";
                // The separator test is a case-insensitive prefix match. An attachment is kept
                // only when both its content type and its base64 content have been seen, and all
                // per-part state is cleared afterwards.
                if (line.Length > D.Length && line.ToLower().Substring(0, D.Length) == D.ToLower())
                #region "Contents Reset"
                {
                    isTextBody = false;
                    isAttachmentBodyTag = false;
                    isHtmlBody = false;
                    isHtmlBodyTag = false;
                    if (isAttachmentContentTypeItem && isAttachmentBase64ContentItem)
                    {
                        if (Attachment.Find(x => x.Filename == aName) == null)
                            Attachment.Add(new Attachment(aName, ContentBase64, InputFile.Directory.FullName, ContentID, ContentMimeType));
                    }
                    isAttachmentContentTypeItem = false;
                    isAttachmentBase64ContentItem = false;

                    aName = null;
                    ContentID = null;
                    ContentBase64 = null;
                    ContentMimeType = null;
                }
                #endregion
                M += DateTime.Now.ToLongTimeString() + " - @To: " + i.ToString() + Environment.NewLine;
                D = "To:";
                if (line.Length > D.Length && line.ToLower().Substring(0, D.Length) == D.ToLower())
                {
                    // The value starts one character after the colon, skipping a single space:
                    // "To: a@b" gives "a@b".
                    To = line.Substring(D.Length + 1);
                    continue;
                }

                M += DateTime.Now.ToLongTimeString() + " - @Cc: " + i.ToString() + Environment.NewLine;
                D = "Cc:";
                if (line.Length > D.Length && line.ToLower().Substring(0, D.Length) == D.ToLower())
                {
                    Cc = line.Substring(D.Length + 1);
                    continue;
                }
                M += DateTime.Now.ToLongTimeString() + " - @Bcc: " + i.ToString() + Environment.NewLine;
                D = "Bcc:";
                if (line.Length > D.Length && line.ToLower().Substring(0, D.Length) == D.ToLower())
                {
                    Bcc = line.Substring(D.Length + 1);
                    continue;
                }
                M += DateTime.Now.ToLongTimeString() + " - @Subject: " + i.ToString() + Environment.NewLine;
                D = "Subject:";
                if (line.Length > D.Length && line.ToLower().Substring(0, D.Length) == D.ToLower())
                {
                    Subject = line.Substring(D.Length + 1);
                    continue;
                }
                D = "Content-Type:";
                if (line.Length > D.Length && line.ToLower().Substring(0, D.Length) == D.ToLower())
                {
                    S = "text/plain;";
                    // Values are compared exactly, including the trailing semicolon.
                    // "Content-Type: text/plain;" matches, but a line that also carries the
                    // charset does not.
                    if (line.Substring(D.Length + 1) == S.ToLower())
                    {
                        isTextBody = true;
                        continue;
                    }

                    S = "text/html;";
                    if (line.Substring(D.Length + 1) == S.ToLower())
                    {
                        isHtmlBody = true;
                        continue;
                    }

                    S = "image/";
                    if (line.Substring(D.Length + 1).StartsWith(S.ToLower(), StringComparison.Ordinal))
                    {
                        // The trailing character is cut off: "Content-Type: image/png;" stores
                        // "image/png".
                        ContentMimeType = line.Substring(D.Length + 1, line.Length - D.Length - 2);
                        isAttachmentContentTypeItem = true;
                        continue;
                    }
                }
                D = "Content-Disposition:";
                if (line.Length > D.Length)
                {
                    S = "attachment;";
                    if (line.Substring(D.Length + 1) == S.ToLower())
                    {
                        isAttachmentContentTypeItem = true;
                        continue;
                    }
                }
                D = "\tname=";
                if (line.Length > D.Length && isAttachmentContentTypeItem && line.ToLower().Substring(0, D.Length) == D.ToLower())
                {
                    // Strips the surrounding quotes: a tab-indented name="a.png" line yields
                    // a.png.
                    aName = line.Substring(D.Length + 1, line.Length - D.Length - 2);
                    continue;
                }
                D = "Content-ID:";
                if (line.Length > D.Length && isAttachmentContentTypeItem && line.ToLower().Substring(0, D.Length) == D.ToLower())
                {
                    // Strips the angle brackets: "Content-ID: <abc>" yields "abc".
                    ContentID = line.Substring(D.Length + 2, line.Length - D.Length - 3);
                    continue;
                }
                D = "\tfilename=";
                if (line.Length > D.Length && isAttachmentContentTypeItem && line.ToLower().Substring(0, D.Length) == D.ToLower())
                {
                    aName = line.Substring(D.Length + 1, line.Length - D.Length - 2);
                    continue;
                }
                // Once inside an attachment's content, every further line up to the next separator
                // is appended to the base64 text without line breaks.
                if (isAttachmentContentTypeItem && isAttachmentBase64ContentItem)
                {
                    ContentBase64 += line;
                    continue;
                }

                // Body lines are appended with a '\n' after each, so TextBody and HtmlBody end
                // with a newline.
                if (isTextBody && isAttachmentBodyTag)
                {
                    TextBody += line + "\n";
                    continue;
                }
                if (isHtmlBody && isHtmlBodyTag)
                {
                    HtmlBody += line + "\n";
                    continue;
                }
                // The first empty line after a part's headers switches from headers to content, as
                // a blank line ends the header block in MIME.
                if (isAttachmentContentTypeItem && !isAttachmentBase64ContentItem && line.Length == 0)
                {
                    isAttachmentBase64ContentItem = true;
                    continue;
                }
                if (isTextBody && !isAttachmentBodyTag && line.Length == 0)
                {
                    isAttachmentBodyTag = true;
                    continue;
                }
                if (isHtmlBody && !isHtmlBodyTag && line.Length == 0)
                {
                    isHtmlBodyTag = true;
                    continue;
                }
            }
        }

        /// <summary>
        /// Decodes the part's transfer encoding into memory and re-encodes the raw bytes as base64.
        /// Only the first ms.Length bytes of GetBuffer are used, because the underlying buffer can
        /// be larger than the data written.
        /// </summary>
        private string GetAttachmentBase64(MimePart attachment)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                attachment.Content.DecodeTo(ms);
                byte[] bufferBytes = ms.GetBuffer();
                int dataLength = (int)ms.Length;
                var s = Convert.ToBase64String(bufferBytes, 0, dataLength);
                return s;
            }

        }
    }
}
