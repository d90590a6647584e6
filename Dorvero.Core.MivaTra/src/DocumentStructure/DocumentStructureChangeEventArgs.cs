using System.Collections.Generic;
using Dorvero.Core.MivaTra.DocumentStructure.Library;

namespace Dorvero.Core.MivaTra.DocumentStructure
{
    /// <summary>
    /// Skifter visning af dokumentstrukturen
    /// </summary>
    public class DocumentStructureDisplayModeEventArgs 
    {
        /// <summary>
        /// Den nye visning
        /// </summary>
        public DocumentStructureDisplayMode DisplayMode { get; private set; }

        /// <summary>
        /// Instancier et args objekt.
        /// </summary>
        /// <param name="displayMode"></param>
        public DocumentStructureDisplayModeEventArgs(DocumentStructureDisplayMode displayMode)
        {
            // Sent only when the mode really changes.
            DisplayMode = displayMode;
        }
    }

    /// <summary>
    /// Overføre opdaterede informationer til VisualClient
    /// </summary>
    public class DocumentStructureEventArgs 
    {
        /// <summary>
        /// Den opdaterede struktur
        /// </summary>
        public StructureCollection Structure { get; private set; }

        /// <summary>
        /// Initialiser en ny instance af klassen.
        /// </summary>
        /// <param name="structure">Opdateret struktur</param>
        public DocumentStructureEventArgs(StructureCollection structure)
        {
            // Carries the whole structure, not just the changed part.
            Structure = structure;
        }
    }

    /// <summary>
    /// Overføre opdaterede informationer til VisualClient
    /// </summary>
    public class DocumentStructureItemEventArgs
    {
        /// <summary>
        /// Det opdaterede element
        /// </summary>
        public StructureItem Item { get; private set; }

        /// <summary>
        /// Initialiser en ny instance af klassen.
        /// </summary>
        /// <param name="item">Opdateret element</param>
        public DocumentStructureItemEventArgs(StructureItem item)
        {
            Item = item;
        }
    }

    /// <summary>
    /// Collection af StructureItems der kan henvises til af LogicDocumentStructure, en ekstra liste af DocumentStructure til brug for TreeView, hvis NodeItems skal redigeres, eller blot vises
    /// </summary>
    public class DocumentStructureTreeViewItemCollection :List<StructureItem> 
    {
        /// <summary>
        /// Ved tilføjelse af det samme element, tilføjes der ikke.
        /// </summary>
        /// <param name="item">Det nye item</param>
        public new void Add(StructureItem item)
        {
            // Items with an EntryId already in the list are silently skipped, so the first one
            // added wins.
            if (Find(x => x.EntryId == item.EntryId) != null) { return; }
            base.Add(item);
        }
    }
}
