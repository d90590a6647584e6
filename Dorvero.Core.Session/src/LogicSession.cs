/*
 * Holds the session: a lazily created collection of Priority objects, the file server logic, and
 * the screen count that limits how many maximized windows stay open. PriorityColliection calls the
 * session's On methods for adds, removes and active changes, so the events follow the collection's
 * changes. The window queries collect every window of every priority into a new list and then sort
 * or filter it. HideOverFlow uses the newest-first order to minimize the candidates beyond
 * NumberOfScreens.
 */
using Dorvero.Core.Communication;
using Dorvero.Core.Config;
using Dorvero.Core.Constants.Library;
using Dorvero.Core.Debugging;
using Dorvero.Core.MivaTra;
using Dorvero.Core.MivaTra.FileServer;
using Dorvero.Core.MivaTra.Library;
using Dorvero.Core.MivaTra.DorveroParameter;
using Dorvero.Core.MivaTra.DorveroParameter.Library;
using Dorvero.Core.MivaTra.SqlCreater;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Dorvero.Core.Session
{
    public class LogicSession
    {
        private PriorityColliection _prioritys;
        private static LogicSession instance = null;
        public static LogicSession GetInstance()
        {
            // Created on the first call. The constructor is public, so separate instances can also
            // be made directly.
            if (instance == null)
            {
                instance = new LogicSession();
            }
            return instance;
        }

        #region Event Section
        [System.ComponentModel.Description("Occurs when an Add is added to WindowCollection")]
        public event EventHandler<WindowItemEventArgs> WindowAdded;

        public virtual void OnWindowAdded(Window item)
        {
            WindowAdded?.Invoke(this, new WindowItemEventArgs(item));
        }

        [System.ComponentModel.Description("Occurs when an Add is removed from WindowCollection")]
        public event EventHandler<WindowItemEventArgs> WindowRemoved;

        public virtual void OnWindowRemoved(Window item)
        {
            WindowRemoved?.Invoke(this, new WindowItemEventArgs(item));
        }

        public event EventHandler<WindowItemEventArgs> WindowLastAktivChange;
        public virtual void OnWindowLastAktivChange(Window item)
        {
            WindowLastAktivChange?.Invoke(this, new WindowItemEventArgs(item));
        }

        [System.ComponentModel.Description("Occurs when the Aktiv Priority Change")]
        public event EventHandler<PriorityItemEventArgs> AktivPriorityChange;
        public virtual void OnAktivPriorityChange(Priority item)
        {
            AktivPriorityChange?.Invoke(this, new PriorityItemEventArgs(item));
        }

        [System.ComponentModel.Description("Occurs when an Priority is Added")]
        public event EventHandler<PriorityItemEventArgs> PriorityItemAdded;
        public virtual void OnPriorityItemAdded(Priority item)
        {
            PriorityItemAdded?.Invoke(this, new PriorityItemEventArgs(item));
        }

        [System.ComponentModel.Description("Occurs when an Priority is Remove")]
        public event EventHandler<PriorityItemEventArgs> PriorityItemRemoved;
        public virtual void OnPriorityItemRemoved(Priority item)
        {
            PriorityItemRemoved?.Invoke(this, new PriorityItemEventArgs(item));
        }
        #endregion

        public PriorityColliection Prioritys
        {
            get
            {
                // Because the collection is created only on first read, the Priority property
                // below stays null until then.
                if (_prioritys == null)
                {
                    _prioritys = new PriorityColliection(this);
                }

                return _prioritys;
            }
        }

        /// <summary>
        /// This is null if Prioritys has never been read, because _prioritys stays null until the
        /// getter runs. It is null after a remove or close.
        /// </summary>
        public Priority Priority => _prioritys?.Aktiv;

        public LogicSession()
        {
            // Each session owns one file server logic, created in internal debugging mode.
            FileServer = new FileServerLogic(DebuggingMode.inTernal);
        }

        public FileServerLogic FileServer { get; }

        #region In WORK
        private IEnumerable<Window> AllWindows
        {
            get
            {
                // A new list is built on every read, in collection order, so sorting it never
                // reorders the priorities' own window collections. Reading it also creates the
                // priority collection if none exists yet.
                List<Window> windows = new List<Window>();
                foreach (Priority priority in Prioritys)
                {
                    windows.AddRange(priority.Windows);
                }
                return windows;
            }
        }
        #endregion

        /// <summary>
        /// Starts at 2 screens.
        /// </summary>
        private int _numberOfScreens = 2;

        public int NumberOfScreens
        {
            get => _numberOfScreens;
            set
            {
                // The setter can only raise the value: with 2 stored, setting 1 keeps 2 and
                // setting 3 stores 3. Every Priority pushes its user setting here, so the session
                // keeps the largest count seen.
                if (_numberOfScreens < value)
                    _numberOfScreens = value;
            }
        }

        /// <summary>
        /// A new GUID string is used when the caller gives none; the Priority constructor draws
        /// another one if the string is already taken.
        /// </summary>
        public void CreatePriority(HostServer host, LogicDorveroParameter parameter, KeyAccount keyAccount) => CreatePriority(host, parameter, keyAccount, System.Guid.NewGuid().ToString());

        public void CreatePriority(HostServer host, LogicDorveroParameter parameter, KeyAccount keyAccount, string guid)
        {
            // Adding makes the new priority active and raises PriorityItemAdded, but not
            // AktivPriorityChange.
            Prioritys.Add(new Priority(this, host, parameter, keyAccount, guid));
        }

        #region Modified Function Section

        /// <summary>
        /// This function returns a list of 20 windows sorted by descending Dirty, which depending on the window has not been saved, and then by their last aktiv value.
        /// </summary>
        /// <returns>Ienumerable<Window></returns>
        public IEnumerable<Window> GetFormsInOrderByDescending()
        {
            return AllWindows
                                .OrderByDescending(b => b.Parameter.AktivUnit.Dirty)
                                .ThenByDescending(a => a.LastAktiv)
                                .Take(20)
                                .ToList();
        }
        public IEnumerable<Window> GetAktivFormsInOrderByDescending()
        {
            // Hibernating windows are removed after sorting, so the result is newest first and has
            // no limit on its count.
            return AllWindows
                .OrderByDescending(a => a.LastAktiv)
                .ToList()
                .FindAll(x => !x.Hibernate);
        }

        public void HideOverFlow()
        {

            // Candidates are windows that are not hibernating, have been active at least once
            // (LastAktiv is not DateTime.MinValue), are neither locked nor dirty, and are
            // maximized. They are ordered newest first.
            var orderWindows = AllWindows
                                .OrderByDescending(a => a.LastAktiv)
                                .ToList()
                                .FindAll(x => !x.Hibernate 
                                && x.LastAktiv != DateTime.MinValue 
                                && !x.Locked
                                && !x.IsDirty
                                && x.State == WindowState.Maximized);

            // The newest NumberOfScreens candidates stay maximized and the rest are minimized:
            // with 2 screens and 5 candidates, indices 2, 3 and 4 are minimized.
            if (NumberOfScreens < orderWindows.Count)
            {
                for (int i = NumberOfScreens; i < orderWindows.Count; i++)
                {
                    Window window = orderWindows[i];
                    window.State = WindowState.Minimized;
                }
            }
        }
        #endregion
    }
}
