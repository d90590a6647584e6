/*
 * Pairs an id with a file extension. The collection lists the attachment extensions that
 * ExportAttachmentMailItem accepts.
 */
using System.Collections.Generic;

namespace Dorvero.Outlook.Extension.Library
{
    public class AttachmentType
    {
        public AttachmentType(int id,string extraction)
        {
            Id = id;
            Extraction = extraction;
        }

        public int Id { get; private set; }
        /// <summary>
        /// Compared without case against the text after the last dot of an attachment's name.
        /// </summary>
        public string Extraction { get; private set; }
    }
    public class AttachmentTypeCollection : List<AttachmentType>
    {
        public AttachmentTypeCollection() : base() { }
    }
}
