/*
 * Holds a document path string as given.
 */
using System.IO;
namespace Dorvero.Core.MivaTra.DorveroParameter.Library
{
    public class pDocument
    {
        public string Path { get; set; }
        public pDocument(string value)
        {
            Path = value;
        }
    }
}
