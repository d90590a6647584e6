/*
 * Holds the values written to one .meo record and formats some of them for output. The Subject
 * setter removes the tag taken from LogicOutlook.MailItemTag. The Body getter trims a leading copy
 * of the subject and caps the length. DorveroReceivedTime and DocumentInfomarion render
 * fixed-format lines.
 */
using System;

namespace Dorvero.Office.Extension.Outlook.Library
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
        private string body = string.Empty;

        public ImportFile(LogicOutlookExtension logicOutlook)
        {
            _logicOutlook = logicOutlook ?? throw new ArgumentNullException("LogicOutlookExtension");
        }

        public LogicOutlookExtension LogicOutlook { get { return _logicOutlook; } }

        /// <summary>
        /// Formatted onderwerp rapportage
        /// </summary>
        public string Subject
        {
            get { return subject; }
            set
            {
                if (string.IsNullOrEmpty(value))
                    return;
                // A null or empty value leaves the subject unchanged. Otherwise everything up to
                // and including the tag and the character after it is dropped: with tag "[T]",
                // "[T] Hello" becomes "Hello". A value that is only the tag and one character is
                // kept whole.
                int index = value.IndexOf(LogicOutlook.MailItemTag);
                if (index >= 0 && value.Length > index + LogicOutlook.MailItemTag.Length + 1)
                    subject = value.Substring(index + LogicOutlook.MailItemTag.Length + 1);
                else
                    subject = value;
            }
        }

        /// <summary>
        /// Formatted inhoud rapportage met een limiet van 1595 karakters.
        /// </summary>
        public string Body
        {
            get
            {
                int maxoffieldinfolength = 1595;
                if (string.IsNullOrEmpty(body))
                    return Subject;
                var b = body;
                // If the body begins with the subject, the text up to and including the first CRLF
                // after it is removed: with subject "Hi", "Hi\r\nText" becomes "Text".
                if (Subject.Length > 0 && b.Length >= Subject.Length && b.Substring(0, Subject.Length).Equals(Subject))
                {
                    var subjectEndPoint = b.IndexOf("\r\n", Subject.Length);
                    if (subjectEndPoint >= 0)
                        b = b.Substring(subjectEndPoint + 2);
                }
                // A subject longer than 24 characters is put back in front of the body. A result
                // of 1595 characters or more is cut to 1595 and "..." is appended, so at most 1598
                // characters are returned.
                if (subject.Length > 24)
                    b = subject + "\r\n" + b;
                if (maxoffieldinfolength > b.Length)
                    return b;
                return b.Substring(0, maxoffieldinfolength) + "...";
            }
            set
            {
                body = value;
            }
        }

        public string DocumentRef { get; set; }
        public string FileName { get; set; }
        public string EmployeeInitials { get; set; }

        public string DorveroReceivedTime
        {
            get
            {
                return ReceivedTime.ToString("dd-MM-yyyy HH:mm:ss") ?? "";
            }
        }

        public string DocumentInfomarion
        {
            get
            {
                // Both ids are zero-padded to two digits: 30, 32 and initials "AB" give "30 32
                // AB". Any extension other than msg replaces the initials.
                if (string.IsNullOrEmpty(FileTypeExtension) || FileTypeExtension.ToLower().Equals("msg"))
                    return string.Format("{0:D2} {1:D2} {2}", AttachmentsTypeId, DocumentTypeId, EmployeeInitials);
                return string.Format("{0:D2} {1:D2} {2}", AttachmentsTypeId, DocumentTypeId, FileTypeExtension);
            }
        }
    }
}
