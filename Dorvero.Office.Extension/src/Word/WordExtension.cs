/*
 * Declares the WordExtension class, which has no members.
 */
using Word = Microsoft.Office.Interop.Word;

namespace Dorvero.Office.Extension.Word
{
    public class WordExtension
    {
        
    }
}
