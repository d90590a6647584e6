/*
 * Loads a saved mail file into memory as a list of rows, then on BreakDown walks those rows once
 * to pull out the address and subject headers, the plain and HTML bodies, and the parts that
 * become Attachment entries. The constructor must run first because it fills FileData, which
 * BreakDown only reads. BreakDown works as a small state machine: part boundaries reset its flags,
 * header rows set them, and the first empty row after a part header switches from headers to body
 * so later rows are collected as content.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace Dorvero.Outlook.Extension.Library
{
    public class EmlItem
    {
        private FileInfo InputFile { get; set; }
        public string To { get; private set; }
        public string Cc { get; private set; }
        public string Bcc { get; private set; }
        /// <summary>
        /// File name without its extension, e.g. '12345.eml' gives '12345'.
        /// </summary>
        public string DocumentNumber { get; private set; }
        public string Subject { get; private set; }
        public string TextBody { get; private set; }
        public string HtmlBody { get; private set; }
        /// <summary>
        /// Rows of the file with their line terminators removed, filled by the constructor and read
        /// by BreakDown.
        /// </summary>
        private List<String> FileData { get; set; } = new List<string>();
        public List<Attachment> Attachment { get; private set; } = new List<Attachment>();
        public EmlItem(string fileName)
        {
            InputFile = new FileInfo(fileName);
            DocumentNumber = InputFile.Name.Substring(0, InputFile.Name.Length - InputFile.Extension.Length);

            // FileShare.ReadWrite lets the file be opened while another process still holds it for
            // writing.
            using (FileStream fs = new FileStream(Path.Combine(InputFile.Directory.FullName, InputFile.Name), FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                try
                {
                    byte[] data = new byte[fs.Length];
                    int br = 0;

                    // Read can return fewer bytes than asked, so the loop continues until the
                    // whole file length is filled.
                    while (br < data.Length)
                        br += fs.Read(data, br, data.Length - br);

                    // The bytes are taken as ISO-8859-1, where each byte is one character, and
                    // re-encoded as UTF-8 before being decoded into a string.
                    byte[] utf8 = Encoding.Convert(Encoding.GetEncoding("iso-8859-1"), Encoding.UTF8, data);
                    // Converted string:
                    string[] Datarows = Encoding.UTF8.GetString(utf8).Split('\n');
                    foreach (string rij in Datarows)
                    {
                        // Each non-empty row loses its last character, which removes the '\r' left
                        // by splitting CRLF text on '\n'; 'To: a@b\r' becomes 'To: a@b'.
                        if (rij.Length > 0)
                            FileData.Add(rij.Substring(0, rij.Length - 1));
                        else
                            FileData.Add(rij);
                    }
                }
                finally
                {
                    fs.Close();
                    fs.Dispose();
                }
            }

        }

        /// <summary>
        /// Parses FileData in one pass. The locals TextBody and HTMLBody shadow the properties of
        /// the same names, which is why body text is appended through this.TextBody and
        /// this.HtmlBody. The last part becomes an attachment only when a boundary row follows it.
        /// </summary>
        internal void BreakDown()
        {
            string CIDName = null;
            string CIDID = null;
            string Filename = null;
            string Type = null;
            string tester = "";
            string tester2 = "";
            // For each body kind, the first flag says the part header was seen and the second that
            // its blank separator row has passed.
            bool TextBool = false, HTMLBool = false, TextBody = false, HTMLBody = false;
            bool AttachmentPart = false, AttachmentBody = false;
            foreach (var fileRow in FileData)
            {
                string currentRow = fileRow.ToString();

                tester = "------_=_NextPart_Dorvero_";
                // Boundary rows are matched case-insensitively and only when longer than the
                // prefix.
                if (currentRow.Length > tester.Length)
                {
                    if (currentRow.ToLower().Substring(0, tester.Length) == tester.ToLower())
                    {
                        TextBody = false; HTMLBody = false;
                        TextBool = false; HTMLBool = false;

                        // A finished attachment part is stored once per name: an existing
                        // Attachment whose Filename equals CIDName blocks the add. The content
                        // gathered in Filename is passed as the second constructor argument.
                        if (AttachmentPart && AttachmentBody)
                        {
                            Attachment fAttachment = Attachment.Find(ab => ab.Filename == CIDName);
                            if (fAttachment == null) Attachment.Add(new Attachment(CIDName, Filename, InputFile.Directory.FullName, CIDID, Type));
                        }
                        // Everything is reset so the next part starts with no name, id, content or
                        // type.
                        AttachmentPart = false; AttachmentBody = false;
                        CIDName = null; CIDID = null; Filename = null; Type = null;
                        continue;
                    }
                }
                tester = "To:";
                if (currentRow.Length > tester.Length)
                {
                    if (currentRow.ToLower().Substring(0, tester.Length) == tester.ToLower())
                    {
                        // Skips the prefix and one following character, so 'To: x@y' yields 'x@y'.
                        To = currentRow.Substring(tester.Length + 1);
                        continue;
                    }
                }
                tester = "Cc:";
                if (currentRow.Length > tester.Length)
                {
                    if (currentRow.ToLower().Substring(0, tester.Length) == tester.ToLower())
                    {
                        // Cc and Bcc also skip the colon and the following space.
                        Cc = currentRow.Substring(tester.Length + 1);
                        continue;
                    }
                }
                tester = "Bcc:";
                if (currentRow.Length > tester.Length)
                {
                    if (currentRow.ToLower().Substring(0, tester.Length) == tester.ToLower())
                    {
                        Bcc = currentRow.Substring(tester.Length + 1);
                        continue;
                    }
                }
                tester = "Subject:";
                if (currentRow.Length > tester.Length)
                {
                    if (currentRow.ToLower().Substring(0, tester.Length) == tester.ToLower())
                    {
                        Subject = currentRow.Substring(tester.Length + 1);
                        continue;
                    }
                }
                tester = "Content-Type:";
                if (currentRow.Length > tester.Length)
                {
                    if (currentRow.ToLower().Substring(0, tester.Length) == tester.ToLower())
                    {

                        tester2 = "text/plain;";
                        // The rest of the row must equal the type exactly, including the trailing
                        // semicolon.
                        if (currentRow.Substring(tester.Length + 1) == tester2.ToLower())
                        {
                            TextBody = true;
                            continue;
                        }

                        tester2 = "text/html;";
                        if (currentRow.Substring(tester.Length + 1) == tester2.ToLower())
                        {
                            HTMLBody = true;
                            continue;
                        }

                        tester2 = "image/";
                        if (currentRow.Substring(tester.Length + 1, tester2.Length) == tester2.ToLower())
                        {
                            // Drops the leading space and the final ';': 'Content-Type:
                            // image/png;' yields 'image/png'.
                            Type = currentRow.Substring(tester.Length + 1, currentRow.Length - tester.Length - 2);
                            AttachmentPart = true;
                            continue;
                        }
                    }
                }
                tester = "Content-Disposition:";
                if (currentRow.Length > tester.Length)
                {
                    tester2 = "attachment;";
                    if (currentRow.Substring(tester.Length + 1) == tester2.ToLower())
                    {
                        AttachmentPart = true;
                        continue;
                    }
                }
                tester = "\tname=";
                if (currentRow.Length > tester.Length && AttachmentPart)
                {
                    if (currentRow.ToLower().Substring(0, tester.Length) == tester.ToLower())
                    {
                        // Read only inside an attachment part. Strips 'name=' and the surrounding
                        // quotes, so '\tname="a.png"' yields 'a.png'. A later filename= row
                        // overwrites it.
                        CIDName = currentRow.Substring(tester.Length + 1, currentRow.Length - tester.Length - 2);
                        continue;
                    }
                }
                tester = "Content-ID:";
                if (currentRow.Length > tester.Length && AttachmentPart)
                {
                    if (currentRow.ToLower().Substring(0, tester.Length) == tester.ToLower())
                    {
                        // Strips the space and angle brackets: 'Content-ID: <img1>' yields 'img1'.
                        CIDID = currentRow.Substring(tester.Length + 2, currentRow.Length - tester.Length - 3);
                        continue;
                    }
                }
                tester = "\tfilename=";
                if (currentRow.Length > tester.Length && AttachmentPart)
                {
                    if (currentRow.ToLower().Substring(0, tester.Length) == tester.ToLower())
                    {
                        CIDName = currentRow.Substring(tester.Length + 1, currentRow.Length - tester.Length - 2);
                        continue;
                    }
                }

                // Attachment content is checked first, so within an attachment part the text and
                // HTML flags are not used. A row that matches no state is skipped.
                if (AttachmentPart && AttachmentBody) Filename += currentRow;
                else if (TextBody && TextBool) this.TextBody += currentRow + "\n";
                else if (HTMLBody && HTMLBool) this.HtmlBody += currentRow + "\n";
                else if (AttachmentPart && !AttachmentBody && currentRow.Length == 0) AttachmentBody = true;
                else if (TextBody && !TextBool && currentRow.Length == 0) TextBool = true;
                else if (HTMLBody && !HTMLBool && currentRow.Length == 0) HTMLBool = true;
                else continue;
            }

        }
    }
}
