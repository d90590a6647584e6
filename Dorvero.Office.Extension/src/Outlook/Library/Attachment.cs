/*
 * Stores an attachment's name, save folder, content ID and content type; when base64 data is
 * given, the constructor decodes it and writes the bytes to a file. A helper resolves the file
 * name against the folder and refuses any path outside it.
 */
using MimeKit;
using System.IO;

namespace Dorvero.Office.Extension.Outlook.Library
{
    public class Attachment
    {
        public string Filename { get; set; }

        private string FileDataBase64 { get; set; }
        
        public string FilePath { get; set; }

        public string ContentID { get; set; }

        public string ContentType { get; set; }

        public Attachment(string _name, string _base64, string _saveLocation, string _anameId, string _contantType)
        {
            this.Filename = _name;

            this.FileDataBase64 = _base64;
            this.FilePath = _saveLocation;
            this.ContentID = _anameId;
            this.ContentType = _contantType;

            // With null data nothing is written; invalid base64 throws before the file is opened.
            if (this.FileDataBase64 != null)
            {
                byte[] fileData = System.Convert.FromBase64String(this.FileDataBase64);
                // FileMode.Create overwrites an existing file with the same name.
                using (FileStream fs = new FileStream(ResolvePathInFolder(this.FilePath, this.Filename), System.IO.FileMode.Create))
                using (BinaryWriter bw = new BinaryWriter(fs))
                {
                    bw.Write(fileData);
                }
            }
        }

        private static string ResolvePathInFolder(string folder, string fileName)
        {
            string baseFull = Path.GetFullPath(string.IsNullOrEmpty(folder) ? "." : folder);
            string fullPath = Path.GetFullPath(Path.Combine(baseFull, fileName));
            // Adding the separator keeps a folder like save from matching a sibling like
            // saveother.
            string prefix = baseFull.EndsWith(Path.DirectorySeparatorChar.ToString()) ? baseFull : baseFull + Path.DirectorySeparatorChar;
            if (!fullPath.StartsWith(prefix, System.StringComparison.OrdinalIgnoreCase))
            {
                throw new System.UnauthorizedAccessException("The attachment file name must refer to a file inside the save folder.");
            }
            return fullPath;
        }
    }
}
