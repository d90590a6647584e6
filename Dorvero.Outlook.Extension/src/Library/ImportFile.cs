/*
 * Holds the data for one imported item and derives display strings from it. Subject removes a tag
 * prefix taken from the LogicOutlookExtension it was built with. Body trims a repeated subject and
 * caps the length, reading Subject, so Subject should be set before Body is read. The date and
 * document-information properties format fields for output.
 */
using System;

namespace Dorvero.Outlook.Extension.Library
{
    public class ImportFile
    {
        private LogicOutlookExtension _logicOutlook;

        public int VersionId { get; set; }
        public string ReceiverEmailAdreese { get; set; }

        public int DocumentTypeId { get; set; }
        public int AttachmentsTypeId { get; set; }
        public string FileTypeExtension { get; set; }

        public DateTime ReceivedTime { get; set; }
        private string subject = string.Empty;
        public ImportFile(LogicOutlookExtension logicOutlook)
        {
            // A null logic object is rejected here because the Subject setter reads MailItemTag
            // from it.
            _logicOutlook = logicOutlook ?? throw new ArgumentNullException(nameof(LogicOutlookExtension));
        }
        public LogicOutlookExtension LogicOutlook { get => _logicOutlook; }
        
        public string Subject
        {
            get
            {
                return subject;
            }

            set
            {
                // Null or empty values leave the previous subject in place.
                if (string.IsNullOrEmpty(value)) return;

                int index = value.IndexOf(LogicOutlook.MailItemTag);
      
                // Keeps the text after the tag and one more character, when any remains. With a
                // five-character tag at index 0, 'TAG12 Report' becomes 'Report'.
                if (index >= 0 && value.Length > index + LogicOutlook.MailItemTag.Length+1)
                {
                    subject = value.Substring(index + LogicOutlook.MailItemTag.Length + 1);
                }
                else subject = value;
            }
        }
        private string body = string.Empty;
        public string Body
        {
            get
            {
                int maxBodySize = 1595;
                if (string.IsNullOrEmpty(body)) return Subject;
                else
                {
                    var newBody = body;
                    // A body that starts with the subject loses it up to and including the next
                    // CRLF, or just the subject when no CRLF follows.
                    if (Subject.Length > 0 && newBody.Length>=Subject.Length && newBody.Substring(0, Subject.Length).Equals(Subject)) {

                        int index = newBody.IndexOf("\r\n", Subject.Length);
                        newBody = index >= 0 ? newBody.Substring(index+2) : newBody.Substring(Subject.Length);
                    }
                    // Subjects longer than 24 characters are put back as the first line. Text of
                    // 1595 characters or more is cut to 1595 and gets '...'.
                    if (subject.Length >24)
                    {
                        newBody = subject + "\r\n" + newBody;
                    }
                    if (maxBodySize > newBody.Length) return newBody;
                    else return newBody.Substring(0, maxBodySize) + "...";
                }
            }

            set
            {
                body = value;
            }
        }
        public string DocumentRef { get; set; }

        public string FileName { get; set; }
        public string EmployeeInitials { get;  set; }
        public string DorveroReceivedTime { 
            get {
                return ReceivedTime.ToString("dd-MM-yyyy HH:mm:ss") ?? "";
            } 
        }

        public string DocumentInfomarion { 
            get {
                if (string.IsNullOrEmpty(FileTypeExtension) || FileTypeExtension.ToLower().Equals("msg"))
                {
                    // D2 pads ids to two digits: 3, 7 and 'AB' give '03 07 AB'. Without an
                    // extension, or for msg, the initials are used; otherwise the extension.
                    return string.Format("{0:D2} {1:D2} {2}", AttachmentsTypeId, DocumentTypeId, EmployeeInitials);
                }
                else return string.Format("{0:D2} {1:D2} {2}", AttachmentsTypeId, DocumentTypeId, FileTypeExtension);
            }
        }
    }
}
