/*
 * Pairs a numeric ID with an extraction string, both set once in the constructor and read-only
 * afterwards.
 */
namespace Dorvero.Office.Extension.Outlook.Library
{
    public class AttachmentType
    {
        public int Id { get; private set; }

        public string Extraction { get; private set; }

        public AttachmentType(int id, string extraction)
        {
            this.Id = id;
            this.Extraction = extraction;
        }
    }
}
