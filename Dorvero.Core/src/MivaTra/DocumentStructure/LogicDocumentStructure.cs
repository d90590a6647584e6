/*
 * Builds a document-structure view for the active unit of a LogicMivaTra. The constructor starts a
 * background pass over the parameter's structure items. For each item, that pass either flags an
 * existing StructureItem or adds a new one, then sets Loaded and raises DocumentStructureLoaded.
 * DisplayMode raises its change event only on a real change, while MasterNote and Title read
 * fields of the active unit. Because loading runs on a thread-pool task, handlers may run on
 * another thread after the constructor has returned.
 */
using Dorvero.Core.MivaTra.DocumentStructure.Library;
using Dorvero.Core.MivaTra.Library;
using System;
using System.Threading.Tasks;

namespace Dorvero.Core.MivaTra.DocumentStructure
{
    public class LogicDocumentStructure
    {
        private LogicMivaTra _mivaTra;
        private MenuCollection _menuItems;
        private StructureCollection _structureItems;
        private DocumentStructureDisplayMode _displayMode;
        private bool _loaded;

        public event EventHandler<DocumentStructureItemEventArgs> DocumentStructureItemAdded;

        public event EventHandler<DocumentStructureDisplayModeEventArgs> DocumentStructureDisplayModeChange;

        public event EventHandler<EventArgs> DocumentStructureLoaded;

        internal virtual void OnDocumentStructureItemAdded(StructureItem item)
        {
            DocumentStructureItemAdded?.Invoke(this, new DocumentStructureItemEventArgs(item));
        }

        protected virtual void OnDocumentStructureDisplayModeChange(DocumentStructureDisplayMode mode)
        {
            DocumentStructureDisplayModeChange?.Invoke(this, new DocumentStructureDisplayModeEventArgs(mode));
        }

        protected virtual void OnDocumentStructureLoaded(EventArgs e)
        {
            DocumentStructureLoaded?.Invoke(this, e);
        }

        /// <summary>
        /// Returner om strukturen teljav findes
        /// </summary>
        public bool Loaded => _loaded;

        /// <summary>
        /// Gets or sets the display mode.
        /// type of structure.
        /// </summary>
        /// <returns>
        ///   the structure type.
        /// </returns>
        public DocumentStructureDisplayMode DisplayMode
        {
            get
            {
                return _displayMode;
            }

            set
            {
                // Assigning the current mode again raises no DocumentStructureDisplayModeChange
                // event.
                if (_displayMode == value)
                {
                    return;
                }

                _displayMode = value;
                OnDocumentStructureDisplayModeChange(value);
            }
        }

        public string MasterNote
        {
            get
            {
                // Only Ref mode yields the active unit's primary key, and every other mode yields
                // the literal "All".
                switch (DisplayMode)
                {
                    case DocumentStructureDisplayMode.Ref:
                        {
                            return MivaTra.Parameter.AktivUnit.Fields.PrimaryKey;
                        }
                }

                return "All";
            }
        }

        public LogicMivaTra MivaTra => _mivaTra;

        public MenuCollection MenuItems => _menuItems;

        public StructureCollection StructureItems => _structureItems;

        public string Title => MivaTra.Parameter.AktivUnit.Fields[2].Value + " " + MivaTra.Parameter.AktivUnit.Fields[4].Value;

        public LogicDocumentStructure(LogicMivaTra mivaTra, MenuCollection menuItems)
        {
            _mivaTra = mivaTra ?? throw new ArgumentNullException("LogicMivaTra");
            _menuItems = menuItems;
            _structureItems = new StructureCollection(this);
            _displayMode = DocumentStructureDisplayMode.Ref;
            _loaded = false;
            // The returned task is not awaited, so construction finishes before loading does and
            // Loaded may still be false.
            LoadDocumentStructure();
        }

        private async Task LoadDocumentStructure()
        {
            await Task.Run(() => GetDocumentStructure());
        }

        private void GetDocumentStructure()
        {
            foreach (var eim in MivaTra.Parameter.StructureItem)
            {
                if (!string.IsNullOrEmpty(eim.EntryId))
                {
                    // The id is the last tab-separated segment before the first comma. For
                    // example, with "a\tb\tc,x", k is 5 and l is 7-(7-5)=5, giving "a\tb\tc" and
                    // then "c". Without a comma, l is the full length.
                    var k = eim.EntryId.IndexOf(',');
                    var l = eim.EntryId.Length - (k < 0 ? 0 : eim.EntryId.Length - k);
                    var tjn = eim.EntryId.Substring(0, l).Split('\t');
                    var uid = tjn[tjn.Length - 1];
                    // A repeated id flags the existing item with Deltager instead of adding a
                    // duplicate.
                    var si = StructureItems.LocateByEntryId(uid);
                    if (si is object)
                    {
                        si.Deltager = true;
                    }
                    else
                    {
                        StructureItems.Add(new StructureItem(uid));
                    }
                }
            }

            // Loaded is set before the event is raised, so handlers already see it as true.
            _loaded = true;
            OnDocumentStructureLoaded(new EventArgs());
        }
    }
}
