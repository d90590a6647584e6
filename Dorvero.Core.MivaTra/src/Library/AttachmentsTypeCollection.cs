/*
 * Reads attachment type definitions from the server by consecutive numeric id and keeps them in a
 * list that raises an event for every added entry. GetAttachmentTypes walks the ids from 1 until
 * it meets 15 empty records in a row, or until the server reports a stop or a rollback.
 * GetExtractionId loads the list on first use and then looks up an id by Kode1.
 */
using Dorvero.Core.Debugging;
using Dorvero.Core.MivaTra;
using System;
using System.Collections.Generic;

namespace Dorvero.Core.MivaTra.Library
{
    /// <summary>
    /// Immutable record of one type: the server id plus the extension, title and two code strings
    /// taken from fields 0–3.
    /// </summary>
    public class AttachmentsType
    {
        public int Id { get; private set; }
        public string Ext { get; private set; }
        public string Title { get; private set; }
        public string Kode1 { get; private set; }
        public string Kode2 { get; private set; }
        public AttachmentsType(int id, string ext, string title, string kode1, string kode2)
        {
            Id = id;
            Ext = ext;
            Title = title;
            Kode1 = kode1;
            Kode2 = kode2;
        }
    }

    public class AttachmentsTypeCollection : List<AttachmentsType>
    {
        private LogicMivaTra _mivaTra;
        private Log Debuglog { get; } = Log.GetInstance();
        public AttachmentsTypeCollection(LogicMivaTra mivaTra)
        {
            _mivaTra = mivaTra ?? throw new ArgumentNullException("LogicMivaTra");
        }
        public LogicMivaTra MivaTra { get => _mivaTra; }

        public event EventHandler<AttachmentsTypeEventArgs> AttachmentsTypeAdded;
        protected virtual void OnAttachmentsTypeAdded(AttachmentsType attachmentsType) => AttachmentsTypeAdded?.Invoke(this, new AttachmentsTypeEventArgs(attachmentsType));

        public void GetAttachmentTypes()
        {
            Debuglog.Message("#GetAttachmentTypes");
            int i = 0;
            // Counts down on empty records and is reset to 15 by each stored one, so 15
            // consecutive empty ids end the scan. For example, ids 1–3 filled and 4–18 empty stop
            // the loop after id 18.
            int cuntEmpty = 15;
            while (cuntEmpty > 0)
            {
                // Incremented before the call, so the first requested id is 1 and every continue
                // moves on to the next id.
                i++;
                var dorveroParameter = MivaTra.GetAttachmentById(i);
                if (dorveroParameter.AktivUnit.Message != null)
                    if (dorveroParameter.AktivUnit.Message.Coms == 4 || dorveroParameter.AktivUnit.Message.Rollback > 0)
                        return;

                if (string.IsNullOrEmpty(dorveroParameter.AktivUnit.Fields[0].Value) && string.IsNullOrEmpty(dorveroParameter.AktivUnit.Fields[1].Value.Trim()))
                {
                    cuntEmpty--;
                    continue;
                }
                else
                {
                    // A record with an empty field 0 but text in field 1 is skipped without
                    // touching the empty counter.
                    if (string.IsNullOrEmpty(dorveroParameter.AktivUnit.Fields[0].Value) && dorveroParameter.AktivUnit.Fields[1].Value.Trim().Length > 0)
                    {
                        continue;
                    }
                    cuntEmpty = 15;

                    Add(new AttachmentsType(
                        i,
                        dorveroParameter.AktivUnit.Fields[0].Value,
                        dorveroParameter.AktivUnit.Fields[1].Value,
                        dorveroParameter.AktivUnit.Fields[2].Value,
                        dorveroParameter.AktivUnit.Fields[3].Value
                        ));
                }
            }
        }

        /// <summary>
        /// Hides List.Add so that every add through this type raises AttachmentsTypeAdded after the
        /// item is in the list.
        /// </summary>
        public new void Add(AttachmentsType item)
        {
            base.Add(item);
            OnAttachmentsTypeAdded(item);
        }

        public int GetExtractionId(string ext)
        {
            // Loads only when the list is empty; if the server yields no types, every call scans
            // again.
            if (Count == 0)
                GetAttachmentTypes();
            // The match ignores case, because both sides go through ToLower. The first match wins,
            // and -1 is returned when there is none.
            var newAttachmentType = Find(x => x.Kode1.ToLower().Equals(ext.ToLower()));
            return newAttachmentType != null ? newAttachmentType.Id : -1;
        }
    }

    public class AttachmentsTypeEventArgs : EventArgs
    {
        public AttachmentsType AttachmentsType { get; private set; }
        public AttachmentsTypeEventArgs(AttachmentsType attachmentsType)
        {
            this.AttachmentsType = attachmentsType;
        }
    }
}
