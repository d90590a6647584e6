/*
 * Loads attachment types from LogicMivaTra one id at a time and maps a file extension to an
 * attachment id. GetAttachmentTypes probes ids 1, 2, 3 and so on, adding each usable record
 * through the hiding Add, which raises AttachmentsTypeAdded for it. The scan ends after fifteen
 * blank records with no accepted record in between, or at the first stop message. GetExtractionId
 * runs that load only while the list is empty.
 */
using Dorvero.Core.Debugging;
using Dorvero.Core.MivaTra.DorveroParameter;
using System;
using System.Collections.Generic;

namespace Dorvero.Core.MivaTra.Library
{
    public class AttachmentsTypeCollection : List<AttachmentsType>
    {
        private LogicMivaTra _mivaTra;


        private Log Debuglog { get; } = Log.GetInstance();

        public AttachmentsTypeCollection(LogicMivaTra mivaTra)
        {
            _mivaTra = mivaTra ?? throw new ArgumentNullException("LogicMivaTra");
        }

        public LogicMivaTra MivaTra
        {
            get { return _mivaTra; }
        }

        public event EventHandler<AttachmentsTypeEventArgs> AttachmentsTypeAdded;

        protected virtual void OnAttachmentsTypeAdded(AttachmentsType attachmentsType)
        {
            AttachmentsTypeAdded?.Invoke(this, new AttachmentsTypeEventArgs(attachmentsType));
        }

        public void GetAttachmentTypes()
        {
            Debuglog.Message("#GetAttachmentTypes");
            int index = 0;
            // The blank-record budget is refilled to 15 after each accepted record.
            int errorCount = 15;
            while (errorCount > 0)
            {
                index += 1;
                LogicDorveroParameter parameter = MivaTra.GetAttachmentById(index);

                // This stops the scan at once, whatever budget remains, when the active unit
                // carries a message with Coms equal to 4 or a positive Rollback.
                if (parameter.AktivUnit.Message != null && (parameter.AktivUnit.Message.Coms == 4 ||
                        parameter.AktivUnit.Message.Rollback > 0))
                {
                    break;
                }
                if (string.IsNullOrEmpty(parameter.AktivUnit.Fields[0].Value) &&
                    string.IsNullOrEmpty(parameter.AktivUnit.Fields[1].Value.Trim()))
                {
                    errorCount -= 1;
                    continue;
                }
                // A record with no code but a non-blank label is skipped without spending or
                // refilling the budget.
                if (string.IsNullOrEmpty(parameter.AktivUnit.Fields[0].Value) &&
                    parameter.AktivUnit.Fields[1].Value.Trim().Length > 0)
                {
                    continue;
                }
                errorCount = 15;
                Add(new AttachmentsType(index, parameter.AktivUnit.Fields[0].Value,
                    parameter.AktivUnit.Fields[1].Value, parameter.AktivUnit.Fields[2].Value,
                    parameter.AktivUnit.Fields[3].Value));
            }
        }

        /// <summary>
        /// Because this hides List.Add with new, the event fires only when Add is called through an
        /// AttachmentsTypeCollection reference, not through a List&lt;AttachmentsType&gt; one.
        /// </summary>
        public new void Add(AttachmentsType item)
        {
            base.Add(item);
            OnAttachmentsTypeAdded(item);
        }

        public int GetExtractionId(string ext)
        {
            // If the load finds nothing, the list stays empty and every later call scans again.
            if (this.Count == 0)
            {
                GetAttachmentTypes();
            }

            // The comparison lowercases both sides, so "PDF" matches a Kode1 of "pdf"; the first
            // match wins, and no match returns -1.
            AttachmentsType attachment = Find(x => x.Kode1.ToLower().Equals(ext.ToLower()));

            if (attachment == null) return -1;

            return attachment.Id;
        }
    }

    public class AttachmentsTypeEventArgs : EventArgs
    {
        public AttachmentsType AttachmentsType { get; private set; }

        public AttachmentsTypeEventArgs(AttachmentsType attachmentsType)
        {
            AttachmentsType = attachmentsType;
        }
    }
}
