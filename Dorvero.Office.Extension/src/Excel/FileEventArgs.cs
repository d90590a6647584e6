/*
 * Carries a file path, fixed at construction, to event handlers.
 */
namespace Dorvero.Office.Extension.Excel
{
    public class FileEventArgs
    {
        public string Path { get; }

        public FileEventArgs(string path)
        {
            this.Path = path;
        }
    }
}
