/*
 * Holds one attachment taken from a parsed mail. When base64 content is given, the constructor
 * decodes it and writes it to disk, so the file is at FilePath\Filename before CreateOutlookMail
 * attaches it from there.
 */
using System;
using System.IO;

namespace Dorvero.Outlook.Extension.Library
{
    public class Attachment
    {
        public string Filename { get; set; }

        private string FileDataBase64 { get; set; }

        public string FilePath { get; set; }

        public string ContentID { get; set; }

        public string ContentType { get; set; }

        /// <summary>
        /// The file is written during construction, so I/O errors from the write are raised by the
        /// constructor.
        /// </summary>
        public Attachment(string _name, string _base64, string _saveLocation, string _anameId, string _contantType)
        {
            // GetFileName drops any directory part of the supplied name, so the file is written
            // directly inside the save location.
            this.Filename = System.IO.Path.GetFileName(_name);
            this.FileDataBase64 = _base64;
            this.FilePath = _saveLocation;
            this.ContentID = _anameId;
            this.ContentType = _contantType;
            // With null content, no file is written and only the values are recorded.
            if (this.FileDataBase64 == null)
                return;
            byte[] buffer = Convert.FromBase64String(this.FileDataBase64);
            // FileMode.Create overwrites an existing file with the same name. Invalid base64 has
            // already thrown on the line above, before any file is opened.
            FileStream fileStream = new FileStream(System.IO.Path.Combine(this.FilePath, this.Filename), FileMode.Create);
            BinaryWriter binaryWriter = new BinaryWriter((Stream)fileStream);
            try
            {
                binaryWriter.Write(buffer);
            }
            finally
            {
                binaryWriter.Close();
                fileStream.Close();
                fileStream.Dispose();
            }
        }
    }
}
