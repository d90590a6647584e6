/*
 * A plain list of AttachmentType entries, adding nothing beyond List.
 */
using System.Collections.Generic;

namespace Dorvero.Office.Extension.Outlook.Library
{
    public class AttachmentTypeCollection : List<AttachmentType>
    {
        public AttachmentTypeCollection() { }
    }
}
