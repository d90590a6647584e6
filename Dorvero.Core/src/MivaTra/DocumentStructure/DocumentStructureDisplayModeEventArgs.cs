/*
 * Carries one DocumentStructureDisplayMode value as event data; it is set in the constructor and
 * only readable outside.
 */
namespace Dorvero.Core.MivaTra.DocumentStructure
{
    public class DocumentStructureDisplayModeEventArgs
    {
        public DocumentStructureDisplayMode DisplayMode { get; private set; }

        public DocumentStructureDisplayModeEventArgs(DocumentStructureDisplayMode displayMode)
        {
            DisplayMode = displayMode;
        }
    }
}
