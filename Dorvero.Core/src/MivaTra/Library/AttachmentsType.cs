/*
 * Record of an attachment type with an integer Id and the strings Ext, Title, Kode1 and Kode2. All
 * are set once by the constructor, and private setters keep them read-only to other code.
 */
namespace Dorvero.Core.MivaTra.Library
{
    public class AttachmentsType
    {
        public int Id { get; private set; }

        public string Ext { get; private set; }

        public string Title { get; private set; }

        public string Kode1 { get; private set; }

        public string Kode2 { get; private set; }

        public AttachmentsType(int id, string ext, string title, string kode1, string kode2)
        {
            Id = id;

            Ext = ext;

            Title = title;

            Kode1 = kode1;
            Kode2 = kode2;
        }
    }
}
