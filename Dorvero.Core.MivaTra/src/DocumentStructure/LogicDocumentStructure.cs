using System;
using System.Threading.Tasks;
using Dorvero.Core.MivaTra;
using Dorvero.Core.MivaTra.Library;
using Dorvero.Core.Communication;
using Dorvero.Core.Constants;
using Dorvero.Core.MivaTra.DocumentStructure.Library;
using Dorvero.Core.MivaTra.DocumentStructure;

namespace Dorvero.Core.MivaTra.DocumentStructure
{
    /// <summary>
    /// Understøtter DocumentStructure, der er koblet på en sag, enten i RefMode eller CaseMode, den sidste default
    /// Altså data fra nævnte tabel bruges. 
    /// </summary>
    public class LogicDocumentStructure
    {
        /// <summary>
        /// Initialiser en ny instance af klassen.
        /// </summary>
        public LogicDocumentStructure(LogicMivaTra mivaTra, MenuCollection menuItems)
        {
            // The menu collection may be null; only LogicMivaTra is required.
            _mivaTra = mivaTra ?? throw new ArgumentNullException("LogicMivaTra");
            _menuItems = menuItems;
            _structureItems = new StructureCollection(this);
            _displayMode = DocumentStructureDisplayMode.Ref;
            _loaded = false;
            // Loading starts in the background, so Loaded may still be false when the constructor
            // returns.
            LoadDocumentStructure();
        }
        #region PROPERTIES
        /// <summary>
        /// LogicDocumentStructure er klar til brug
        /// </summary>
        public bool Loaded => _loaded;

        /// <summary>
        /// Hvis Ref  er den VisualClient via Tunnel understøttet af VS, begrænsing til det efterspurgt dokument,
        /// hvis Case vises alle dokumenter der er tilknyttet sagen, for at anskue alle Refs samtidig.
        /// Der anvendes kun MasterData, ikke den efterspurgte Ref. Derfor er CaseMode en mere kompleks data visning.
        /// </summary>
        public DocumentStructureDisplayMode DisplayMode { get => _displayMode; set { if (_displayMode != value) { _displayMode = value; OnDocumentStructureDisplayModeChange(value); } } }

        /// <summary>
        /// Masternote for visning i treeView, hvis DocumentStructureDisplayMode == Ref er masternote referencenummeret,
        /// hvis Case er masternote alle.
        /// </summary>
        public string MasterNote => DisplayMode == DocumentStructureDisplayMode.Ref ? MivaTra.Parameter.AktivUnit.Fields.PrimaryKey : "All";

        /// <summary>
        /// MivaTra giver adgang til Parameter.AktivUnit med data samt VisualClient via Tunnel til VS
        /// </summary>
        public LogicMivaTra MivaTra => _mivaTra;

        /// <summary>
        /// Den ekisterende sammensætning af Ribbon/MenuStrip i VisualClient
        /// </summary>
        public MenuCollection MenuItems => _menuItems;

        /// <summary>
        /// Den nuværende visning i VisualClientens DocumentStructureView, bemærk ikke alle dokumenter er med samtidig for at begrænse ressource forbruget.
        /// Kun de opbyggede noder med indhold eller ved selection, aktuelt med Deltagere.
        /// </summary>
        public StructureCollection StructureItems => _structureItems;

        /// <summary>
        /// Titel til brug på TabHeder i VisualClientens DocumentStructureView
        /// </summary>
        public string Title => MivaTra.Parameter.AktivUnit.Fields[2].Value + " " + MivaTra.Parameter.AktivUnit.Fields[4].Value;

        #endregion
        #region METHODS

        /// <summary>
        /// Indlæser dokumentstrukturen
        /// </summary>
        private async Task LoadDocumentStructure()
        {
            // The constructor does not wait for the returned task, so an exception in the load
            // ends that task and Loaded stays false.
            await Task.Run(() => GetDocumentStructure());
        }

        /// <summary>
        /// Hent unit på dokumentet for at vise strukturen i CaseMode eller på et ReferenceNumber DisplayMode
        /// </summary>
        private void GetDocumentStructure()
        {
            // Søg med parent efter det fælles EntryId
            foreach (Dorvero.Core.MivaTra.DocumentStructure.Library.StructureItem item in MivaTra.Parameter.StructureItem)
            {
                if (String.IsNullOrEmpty(item.EntryId)) continue;
                // Everything from the first comma on is cut off, and the last tab-separated part
                // is used. For example "a\tb,x" gives "b".
                int i = item.EntryId.IndexOf(',');
                int j = i < 0 ? 0 : item.EntryId.Length - i;
                string[] list = item.EntryId.Substring(0, item.EntryId.Length - j).Split('\t');
                string entryId = list[list.Length - 1];
                StructureItem structureItemParent = StructureItems.LocateByEntryId(entryId);
                // An EntryId already present marks its item as Deltager instead of adding a
                // duplicate.
                if (structureItemParent != null)
                {
                    structureItemParent.Deltager = true;
                    continue;
                }
                StructureItems.Add(new StructureItem(entryId));
            }
            // _loaded is set before listeners are notified, so a caller that subscribes and then
            // reads Loaded does not miss the load.
            _loaded = true;
            OnDocumentStructureLoaded(new EventArgs());
        }
        #endregion
        #region EVENTS

        /// <summary>
        /// Et element er tilføjet dokumentstrukturen
        /// </summary>
        public event EventHandler<DocumentStructureItemEventArgs> DocumentStructureItemAdded;

        /// <summary>
        /// Visningmetoden for dokumentstrukturen er skiftet.
        /// </summary>
        public event EventHandler<DocumentStructureDisplayModeEventArgs> DocumentStructureDisplayModeChange;

        /// <summary>
        /// Dokumentstrukturen er indlæst.
        /// </summary>
        public event EventHandler<EventArgs> DocumentStructureLoaded;

        internal virtual void OnDocumentStructureItemAdded(StructureItem item)
        {
            // Raised from within the assembly when an element is added.
            DocumentStructureItemAdded?.Invoke(this, new DocumentStructureItemEventArgs(item));
        }

        /// <summary>
        /// Ændring af visningsmetode er udført i Document Structure Tree View.
        /// </summary>
        /// <param name="mode"></param>
        protected virtual void OnDocumentStructureDisplayModeChange(DocumentStructureDisplayMode mode)
            {
            DocumentStructureDisplayModeChange?.Invoke(this, new DocumentStructureDisplayModeEventArgs(mode));
        }
        protected virtual void OnDocumentStructureLoaded(EventArgs e)
        {
            DocumentStructureLoaded?.Invoke(this, e);
        }
        #endregion
        #region FIELDS
        private LogicMivaTra _mivaTra;
        private Dorvero.Core.MivaTra.Library.MenuCollection _menuItems;
        private StructureCollection _structureItems;
        private DocumentStructureDisplayMode _displayMode;
        private bool _loaded;
        #endregion
    }
}
