/*
 * Keeps the desktop tool's shared session state: GetInstance lazily creates one shared
 * LogicSession, which owns the priority collection, a file server and a LibreOffice helper. Every
 * window query starts from AllWindows, which flattens the windows of all priorities. IsDirty,
 * DirtyWindows, the two ordering methods and HideOverFlow each filter or sort that list afresh on
 * every call. HideOverFlow uses NumberOfScreens to close the least recently active plain windows.
 * The On... methods raise the window, priority and toast events, and WhoIsOnline queries the
 * extension service with the active priority's parameter and key account.
 */
namespace Dorvero.Core.Session
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;

    using Dorvero.Core.Constants.Library;
    using Dorvero.Core.MivaTra;
    using Dorvero.Core.MivaTra.CognitiveServices;
    using Dorvero.Core.MivaTra.FileServer;
    using Dorvero.Core.MivaTra.Library;
    using Dorvero.Core.MivaTra.DorveroParameter;
    using Dorvero.Core.MivaTra.DorveroParameter.Library;

    public class LogicSession
    {
        #region Fields

        /// <summary>
        /// Backing field for GetInstance; it stays null until the first call.
        /// </summary>
        private static LogicSession instance;

        private PriorityColliection _prioritys;

        #endregion

        #region 

        /// <summary>
        /// Creates the instance on the first call and returns that same object on every later call.
        /// </summary>
        public static LogicSession GetInstance()
        {
            if (instance == null)
            {
                instance = new LogicSession();
            }
            return instance;
        }

        /// <summary>
        ///     Gets the LibreOffice implementation
        /// </summary>
        public LibreOffice LibreOffice { get; } = new LibreOffice();

        #endregion

        #region Constructors

        public LogicSession()
        {
            this.FileServer = new FileServerLogic(Dorvero.Core.Constants.Library.DebuggingMode.Debug);
        }

        #endregion Constructors

        #region Events

        // Create an event for when someone wants to add an item to the collection.
        [Description("Occurs when an Add is added to WindowCollection")]
        public event EventHandler<WindowItemEventArgs> WindowAdded;

        /// <summary>
        /// Raises WindowAdded with the window wrapped in WindowItemEventArgs; with no subscribers
        /// the null-conditional call does nothing. The other On... methods below follow the same
        /// pattern.
        /// </summary>
        public virtual void OnWindowAdded(Window item)
        {
            this.WindowAdded?.Invoke(this, new WindowItemEventArgs(item));
        }


        // Create an event for when someone wants to remove an item from the collection.
        [Description("Occurs when an Add is removed from WindowCollection")]
        public event EventHandler<WindowItemEventArgs> WindowRemoved;

        public virtual void OnWindowRemoved(Window item)
        {
            this.WindowRemoved?.Invoke(this, new WindowItemEventArgs(item));
        }


        public event EventHandler<WindowItemEventArgs> WindowLastAktivChange;

        public virtual void OnWindowLastAktivChange(Window item)
        {
            this.WindowLastAktivChange?.Invoke(this, new WindowItemEventArgs(item));
        }


        [Description("Occurs when the Aktiv Priority Change")]
        public event EventHandler<PriorityItemEventArgs> AktivPriorityChange;

        public virtual void OnAktivPriorityChange(Priority item)
        {
            this.AktivPriorityChange?.Invoke(this, new PriorityItemEventArgs(item));
        }


        // Create an event for when someone wants to add an item to the collection.
        [Description("Occurs when an Priority is Added")]
        public event EventHandler<PriorityItemEventArgs> PriorityItemAdded;

        public virtual void OnPriorityItemAdded(Priority item)
        {
            this.PriorityItemAdded?.Invoke(this, new PriorityItemEventArgs(item));
        }


        // Create an event for when someone wants to remove an item from the collection.
        [Description("Occurs when an Priority is Remove")]
        public event EventHandler<PriorityItemEventArgs> PriorityItemRemoved;

        public virtual void OnPriorityItemRemoved(Priority item)
        {
            this.PriorityItemRemoved?.Invoke(this, new PriorityItemEventArgs(item));
        }

        [Description("Occurs when an Toast is Created")]
        public event EventHandler<ToastEventArgs> ToastCreated;

        public virtual void OnToastCreated(string msg, object tag)
        {
            this.ToastCreated?.Invoke(this, new ToastEventArgs(msg, tag));
        }

        #endregion

        #region Properties

        public PriorityColliection Prioritys
        {
            get
            {
                // Created on first read with this session as owner, so later reads share one
                // collection.
                if (this._prioritys == null)
                {
                    this._prioritys = new PriorityColliection(this);
                }
                return this._prioritys;
            }
        }

        /// <summary>
        ///     Die Aktive Priority
        /// </summary>
        public Priority Priority
        {
            get
            {
                return this.Prioritys.Aktiv;
            }
        }

        /// <summary>
        ///     Gets the file server.
        /// </summary>
        /// <value>The file server.</value>
        public FileServerLogic FileServer { get; }

        /// <summary>
        /// Builds a new list on every read by appending each priority's windows in collection
        /// order, so callers can filter or sort it without changing the priorities' own lists.
        /// </summary>
        private List<Window> AllWindows
        {
            get
            {
                List<Window> formen = new List<Window>();
                foreach (Priority priority in this.Prioritys)
                {
                    formen.AddRange(priority.Windows);
                }
                return formen;
            }
        }

        /// <summary>
        /// The number of screens.
        /// </summary>
        private int _numberOfScreens = 2;

        /// <summary>
        /// Gets or sets the number of screens; it can only be increased.
        /// </summary>
        /// <value>The number of screens.</value>
        public int NumberOfScreens
        {
            get
            {
                return this._numberOfScreens;
            }
            set
            {
                // Only a larger value is stored: at 2, setting 1 is ignored and setting 3 gives 3,
                // so the count never drops below its starting 2.
                if (this._numberOfScreens < value)
                {
                    this._numberOfScreens = value;
                }
            }
        }

        #endregion

        public bool IsDirty
        {
            get
            {
                // True when at least one window of any priority reports IsDirty; the full dirty
                // list is built to decide.
                return this.DirtyWindows.Count > 0;
            }
        }

        public List<Window> DirtyWindows
        {
            get
            {
                return this.AllWindows.FindAll(x => x.IsDirty);
            }
        }

        #region Methoden

        public void CreatePriority(HostServer host, LogicDorveroParameter parameter, KeyAccount keyAccount)
        {
            // Supplies a fresh GUID string as the priority's id, then defers to the overload
            // below.
            this.CreatePriority(host, parameter, keyAccount, Guid.NewGuid().ToString());
        }

        public void CreatePriority(HostServer host, LogicDorveroParameter parameter, KeyAccount keyAccount, string guid)
        {
            this.Prioritys.Add(new Priority(this, host, parameter, keyAccount, guid));
        }

        public IEnumerable<Window> GetFormsInOrderByDescending()
        {
            // Sorting the bool descending puts windows whose active unit is dirty first; within
            // each group the most recently active come first, and only the first 20 are returned.
            return this.AllWindows.OrderByDescending(b => b.Parameter.AktivUnit.Dirty).ThenByDescending(a => a.LastAktiv).Take(20).ToList();
        }

        public IEnumerable<Window> GetAktivFormsInOrderByDescending()
        {
            // Orders every window by most recent activity, then drops hibernated ones; the filter
            // keeps that order.
            return this.AllWindows.OrderByDescending(a => a.LastAktiv).ToList()
                       .FindAll(x => x.Hibernate == false);
        }

        /// <summary>
        /// Hiders the over flow.
        /// </summary>
        public void HideOverFlow()
        {
            // Only shown windows that are not hibernated, locked or dirty and have been activated
            // at least once (LastAktiv not DateTime.MinValue) are candidates, newest first.
            var findAktiv = this.AllWindows.OrderByDescending(a => a.LastAktiv).ToList().FindAll(x => (x.Hibernate == false) && (x.LastAktiv != DateTime.MinValue) && (x.Locked == false) && (x.IsDirty == false) && x.State == WindowState.Show);
            if (this.NumberOfScreens < findAktiv.Count)
            {
                // Keeps the first NumberOfScreens candidates and closes the rest: with 2 screens
                // and 5 candidates, indexes 2, 3 and 4, the three least recently active, get
                // WindowState.Close.
                for (int i = this.NumberOfScreens; i < findAktiv.Count; i++)
                {
                    findAktiv[i].State = WindowState.Close;
                }
            }
        }

        /// <summary>
        /// Whoes the is online.
        /// </summary>
        /// <returns>User.</returns>
        public String WhoIsOnline()
        {
            // Asks the extension service using the active priority's parameter and key account.
            var mivaTra = new LogicMivaTra(this.Priority.Parameter, this.Priority.KeyAccount);
            String[] users = mivaTra.WhoIsOnline();
            string s = string.Empty;
            foreach (string user in users)
            {
                // Empty names are skipped and each kept name is followed by Environment.NewLine,
                // so names a, empty, b give a and b on separate lines, and no names give an empty
                // string.
                if (user.Length != 0)
                {
                    s += user + Environment.NewLine;
                }
            }

            return s;
        }

        #endregion
    }
}
