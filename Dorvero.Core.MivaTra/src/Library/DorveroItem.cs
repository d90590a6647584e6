/*
 * Represents one document on the Dorvero server and keeps it in step through request/response
 * round trips. Each operation builds a LogicCompose request and sends its bytes through the shared
 * CommunicationLogic pipe in DoRequest. The reply is wrapped as a LogicDorveroParameter whose
 * active unit is read or edited by field position. Writes first fetch the form with enquiry 748,
 * edit it, including the status value in the last field, and submit it through MivaTraLogic, whose
 * Parameter is replaced by the reply. Load refreshes the local properties, and Permission, derived
 * from them, gates the update, cancel, close, confirm and entry-id writes.
 */
using Dorvero.Core.Communication;
using Dorvero.Core.Config;
using Dorvero.Core.Constants;
using Dorvero.Core.Debugging;
using Dorvero.Core.MivaTra.Compose;
using Dorvero.Core.MivaTra.Compose.Library;
using Dorvero.Core.MivaTra.DorveroParameter;
using Dorvero.Core.MivaTra.DorveroParameter.Library;
using System;

namespace Dorvero.Core.MivaTra.Library
{
    public class DorveroItem
    {
        #region Variables

        /// <summary>
        /// Holds the normalized importance code "0" to "4". Only the Importance setter writes it,
        /// and it stays empty until then.
        /// </summary>
        private string importance = string.Empty;
        /// <summary>
        /// Permission code loaded from field offset 144 by GetExtentedValues; Permission grants
        /// access when it is "3".
        /// </summary>
        private string permission = null;

        #endregion Variables

        #region Properties

        public string EntryID { get; set; } = string.Empty;

        public string DocumentId { get; set; } = string.Empty;

        public string CategorieCode { get; set; } = string.Empty;

        public string CategorieName { get; set; } = string.Empty;

        public bool Skip { get; set; } = false;

        public string Sender { get; set; } = string.Empty;

        /// <summary>
        /// A == 1 (High)
        ///
        /// B == 2 (Normal)
        ///
        /// C == 3 (Low)
        ///
        /// X == 4 (To do)
        /// </summary>
        public string Importance
        {
            get
            {
                return importance;
            }
            // Accepts a letter, digit or English word and stores the digit. Anything else,
            // including null, stores "0", so "Low", "C" and "3" all store "3".
            set
            {
                importance = "0";

                if (value == "A" || value == "1" || value == "High") importance = "1";
                if (value == "B" || value == "2" || value == "Normal") importance = "2";
                if (value == "C" || value == "3" || value == "Low") importance = "3";
                if (value == "X" || value == "4" || value == "To do") importance = "4";
            }
        }

        /// <summary>
        /// Maps the stored code back to the English word. "0" or an unset value gives an empty
        /// string, and a value set as "A" reads back as "High".
        /// </summary>
        public string DialogImportance
        {
            get
            {
                switch (importance)
                {
                    case "1":
                        return "High";

                    case "2":
                        return "Normal";

                    case "3":
                        return "Low";

                    case "4":
                        return "To do";

                    default: return string.Empty;
                }
            }
        }

        public string Subject { get; set; } = string.Empty;

        public string Body { get; set; } = string.Empty;

        public DateTime Start { get; set; }

        public DateTime End { get; set; }

        /// <summary>
        /// Defaults to construction time and is replaced by Load and by the write methods.
        /// </summary>
        public DateTime LastModification { get; set; } = DateTime.Now;

        public string RefDocument { get; set; } = string.Empty;

        public string FollowUp { get; set; } = string.Empty;

        public string DocumentInit { get; set; } = string.Empty;

        /// <summary>
        /// Set to true only by Cancel, Close and Confirm, when the submit reply carries
        /// ShortMessage 2 and Coms 10.
        /// </summary>
        public bool Deleted { get; private set; } = false;

        /// <summary>
        /// Filled only by Load.
        /// </summary>
        public string Location { get; private set; } = string.Empty;

        public int Status { get; set; } = 0;

        /// <summary>
        /// Supplies the current UserId; Permission dereferences it, and so does the constructor
        /// that takes a body and entry id.
        /// </summary>
        private KeyAccount InitKeyAccount { get; set; }

        //Basis
        private CommunicationLogic DorveroSocket { get; set; } = CommunicationLogic.GetInstance();

        /// <summary>
        /// Submits edited forms and creates documents. Its Parameter is overwritten with each
        /// submit reply.
        /// </summary>
        private LogicMivaTra MivaTraLogic { get; set; }

        private Log DebugLog = Log.GetInstance();

        #endregion Properties

        #region Constructors

        /// <summary>
        /// This only stores the dependencies and the id; Load or DocumentInDorvero fills the
        /// remaining properties from the server.
        /// </summary>
        public DorveroItem(KeyAccount init, LogicMivaTra meLogic, string documentId)
        {
            InitKeyAccount = init;
            MivaTraLogic = meLogic;

            DocumentId = documentId;
        }

        public DorveroItem(KeyAccount init, LogicMivaTra meLogic, string categorieCode, string categorieName, string importance, DateTime start, DateTime end, string subject)
        {
            InitKeyAccount = init;
            MivaTraLogic = meLogic;

            CategorieCode = categorieCode;
            CategorieName = categorieName;
            Importance = importance;
            Start = start;
            End = end;
            Subject = subject;
        }

        public DorveroItem(KeyAccount init, LogicMivaTra meLogic, string documentId, string categorieCode, string categorieName, string importance, DateTime start, DateTime end, string subject)
        {
            InitKeyAccount = init;
            MivaTraLogic = meLogic;

            DocumentId = documentId;
            CategorieCode = categorieCode;
            CategorieName = categorieName;
            Importance = importance;
            Start = start;
            End = end;
            Subject = subject;
        }

        /// <summary>
        /// Builds its own LogicMivaTra from the given parameter instead of taking one in.
        /// </summary>
        public DorveroItem(KeyAccount init, LogicDorveroParameter parameter, string documentId, string categorieCode, string categorieName, string importance, DateTime start, DateTime end, string subject)
        {
            InitKeyAccount = init;
            MivaTraLogic = new LogicMivaTra(parameter);

            DocumentId = documentId;
            CategorieCode = categorieCode;
            CategorieName = categorieName;
            Importance = importance;
            Start = start;
            End = end;
            Subject = subject;
        }

        /// <summary>
        /// FollowUp is taken from the current user, so Permission holds for this item from the
        /// start.
        /// </summary>
        public DorveroItem(KeyAccount init, LogicMivaTra meLogic, string categorieCode, string categorieName, string importance, DateTime start, DateTime end, string subject, string body, string entryId, string refDockument)
        {
            InitKeyAccount = init;
            MivaTraLogic = meLogic;

            CategorieCode = categorieCode;
            CategorieName = categorieName;
            Importance = importance;
            Start = start;
            End = end;
            Subject = subject;
            Body = body;
            EntryID = entryId;

            FollowUp = InitKeyAccount.UserId;
            RefDocument = refDockument;
        }

        #endregion Constructors

        #region Methodes

        /// <summary>
        /// True when End was never set (DateTime.MinValue) or lies before Start. For example, Start
        /// 10:00 and End 09:00 on the same day count as all-day.
        /// </summary>
        public bool AllDayEvent
        {
            get
            {
                if (End == DateTime.MinValue)
                {
                    return true;
                }

                if (End < Start)
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Grants access when the current user initiated the document, is its follow-up user, or
        /// the loaded permission code is "3". Before any load, only the constructor values count.
        /// </summary>
        public bool Permission
        {
            get
            {
                if (InitKeyAccount.UserId == DocumentInit) return true;
                if (InitKeyAccount.UserId == FollowUp) return true;
                if (permission == "3") return true;

                return false;
            }
        }

        /// <summary>
        /// Only reports whether EntryID is non-empty.
        /// </summary>
        public bool CreateItem
        {
            get
            {
                if (!string.IsNullOrEmpty(EntryID)) return true;

                return false;
            }
        }

        /// <summary>
        /// Checks existence with enquiry 277, the id left-aligned and space-padded to 24 characters
        /// ("AB12" plus 20 spaces). Rollback above 0 logs the first error and returns false. Any
        /// other reply, including one with no message, loads the document and returns true.
        /// </summary>
        public bool DocumentInDorvero()
        {
            var cLogic = new LogicCompose()
            {
                Header = new Header("/enq?=", 277, string.Format("{0,-24}", DocumentId)),
            };

            var pLogic = DoRequest(cLogic);

            if (pLogic.AktivUnit.Message != null && pLogic.AktivUnit.Message.Rollback > 0)
            {
                if (!string.IsNullOrEmpty(pLogic.FirstErrorMessage)) DebugLog.Message(pLogic.FirstErrorMessage);
                return false;
            }
            else
            {
                Load();
                return true;
            }
        }

        /// <summary>
        /// Keeps the current EntryID.
        /// </summary>
        public void Update(string categorieCode, string categorieName, string importance, DateTime start, DateTime end, string subject, string body) => Update(categorieCode, categorieName, importance, start, end, subject, body, EntryID);

        /// <summary>
        /// The properties are assigned before Update checks permission. A denied update therefore
        /// still changes the local values but sends nothing.
        /// </summary>
        public void Update(string categorieCode, string categorieName, string importance, DateTime start, DateTime end, string subject, string body, string entryID)
        {
            CategorieCode = categorieCode;
            CategorieName = categorieName;
            Importance = importance;
            Start = start;
            End = end;
            Subject = subject;
            Body = body;
            EntryID = entryID;

            Update();
        }

        /// <summary>
        /// Fetches the form with enquiry 748 and the "filt" trailer, then reads each field by row
        /// and column. GetExtentedValues runs last and overwrites Body, FollowUp, EntryID and
        /// Status whenever the extended reply holds them, and always overwrites LastModification.
        /// </summary>
        public void Load()
        {
            var cLogic = new LogicCompose()
            {
                Header = new Header("/enq?=", 748, string.Format("{0,-24}", DocumentId)),
                Sender = Sender,
            };

            cLogic.SubfixBody.Add(new Trailer("filt", "1"));

            var pLogic = DoRequest(cLogic);

            DocumentInit = pLogic.AktivUnit.Fields.GetField(4, 15).Value;
            FollowUp = pLogic.AktivUnit.Fields.GetField(6, 15).Value;
            // Dates and times sit in separate columns of row 7: the start at 15 and 24, the end at
            // 30 and 39.
            Start = Functions.ConvertDorveroDateTime(pLogic.AktivUnit.Fields.GetField(7, 15).Value, pLogic.AktivUnit.Fields.GetField(7, 24).Value);
            End = Functions.ConvertDorveroDateTime(pLogic.AktivUnit.Fields.GetField(7, 30).Value, pLogic.AktivUnit.Fields.GetField(7, 39).Value);
            Importance = pLogic.AktivUnit.Fields.GetField(8, 15).Value;
            Subject = pLogic.AktivUnit.Fields.GetField(11, 15).Value;
            Body = pLogic.AktivUnit.Fields.GetField(12, 15).Value;
            RefDocument = pLogic.AktivUnit.Fields.GetField(13, 15).Value;
            CategorieCode = pLogic.AktivUnit.Fields.GetField(21, 15).Value;
            // The category name is the D text of the same field that holds the category code.
            CategorieName = pLogic.AktivUnit.Fields.GetField(21, 15).D;
            Location = pLogic.AktivUnit.Fields.GetField(25, 15).Value;
            Status = Functions.GetIntValue(pLogic.AktivUnit.Fields.GetField(26, 15).Value, 0);
            EntryID = pLogic.AktivUnit.Fields.GetField(28, 15).Value;
            LastModification = Functions.ConvertDorveroDateTime(pLogic.AktivUnit.Fields.GetField(29, 15).Value, pLogic.AktivUnit.Fields.GetField(29, 24).Value);

            GetExtentedValues();
        }

        public void Cancel() => Cancel(false);

        /// <summary>
        /// Override skips the permission check; a denied call only logs and returns.
        /// </summary>
        public void Cancel(bool Override)
        {
            if (!Permission && !Override)
            {
                DebugLog.Message("Cancel permission denied " + DocumentId);
                return;
            }

            var cLogic = new LogicCompose()
            {
                Header = new Header("/enq?=", 748, string.Format("{0,-24}", DocumentId)),
            };
            var pLogic = DoRequest(cLogic);

            //STATUS
            pLogic.AktivUnit.Fields[pLogic.AktivUnit.Fields.Count - 1].Value = "3";

            DebugLog.Message("#Dorvero Cancel " + DocumentId);
            // The submit reply replaces MivaTraLogic.Parameter, and only the ShortMessage 2 / Coms
            // 10 pair marks the item deleted.
            MivaTraLogic.Parameter = MivaTraLogic.Submit(pLogic, SumbitType.Update, Sender);

            if (MivaTraLogic.Parameter.AktivUnit.Message.ShortMessage == 2 && MivaTraLogic.Parameter.AktivUnit.Message.Coms == 10)
            {
                LastModification = DateTime.Now;
                Deleted = true;
            }
        }

        public void Close() => Close(false);

        /// <summary>
        /// Follows the same sequence as Cancel but writes status "2".
        /// </summary>
        public void Close(bool Override)
        {
            if (!Permission && !Override)
            {
                DebugLog.Message("Close permission denied " + DocumentId);
                return;
            }

            var cLogic = new LogicCompose()
            {
                Header = new Header("/enq?=", 748, string.Format("{0,-24}", DocumentId)),
            };

            var pLogic = DoRequest(cLogic);

            //STATUS
            pLogic.AktivUnit.Fields[pLogic.AktivUnit.Fields.Count - 1].Value = "2";

            DebugLog.Message("#Dorvero Close " + DocumentId);
            MivaTraLogic.Parameter = MivaTraLogic.Submit(pLogic, SumbitType.Update, Sender);

            if (MivaTraLogic.Parameter.AktivUnit.Message.ShortMessage == 2 && MivaTraLogic.Parameter.AktivUnit.Message.Coms == 10)
            {
                LastModification = DateTime.Now;
                Deleted = true;
            }
        }

        /// <summary>
        /// Creates a server document from documentId, adopts its primary key as DocumentId, then
        /// writes the local properties into it.
        /// </summary>
        public void Create(string documentId)
        {
            MivaTraLogic.Parameter = MivaTraLogic.CreateNewDocument(documentId);
            DocumentId = MivaTraLogic.Parameter.AktivUnit.Fields.PrimaryKey;

            CommitNewItem();
        }

        public void Create()
        {
            // A non-empty RefDocument becomes the source document for the new one.
            if (!string.IsNullOrEmpty(RefDocument))
            {
                Create(RefDocument);
                return;
            }

            MivaTraLogic.Parameter = MivaTraLogic.CreateNewDocument();
            DocumentId = MivaTraLogic.Parameter.AktivUnit.Fields.PrimaryKey;

            CommitNewItem();
        }

        /// <summary>
        /// Writes all local values into the newly created form with status "2" and no permission
        /// check. LastModification is set whatever the reply says.
        /// </summary>
        private void CommitNewItem()
        {
            var cLogic = new LogicCompose()
            {
                Header = new Header("/enq?=", 748, string.Format("{0,-24}", DocumentId)),
            };
            cLogic.SubfixBody.Add(new Trailer("filt", "1"));
            var pLogic = DoRequest(cLogic);

            pLogic.AktivUnit.Fields.UpdateField(6, 15, FollowUp);
            // Start and End are each written twice, once into the date column and once into the
            // time column.
            pLogic.AktivUnit.Fields.UpdateField(7, 15, Start);
            pLogic.AktivUnit.Fields.UpdateField(7, 24, Start);
            pLogic.AktivUnit.Fields.UpdateField(7, 30, End);
            pLogic.AktivUnit.Fields.UpdateField(7, 39, End);
            pLogic.AktivUnit.Fields.UpdateField(8, 15, Importance);
            pLogic.AktivUnit.Fields.UpdateField(11, 15, Subject);
            pLogic.AktivUnit.Fields.UpdateField(12, 15, Body);
            pLogic.AktivUnit.Fields.UpdateField(13, 15, RefDocument);
            pLogic.AktivUnit.Fields.UpdateField(21, 15, CategorieCode);
            pLogic.AktivUnit.Fields.UpdateField(28, 15, EntryID);
            pLogic.AktivUnit.Fields[pLogic.AktivUnit.Fields.Count - 1].Value = "2";

            DebugLog.Message("#Dorvero CommitNewItem " + DocumentId);
            MivaTraLogic.Parameter = MivaTraLogic.Submit(pLogic, SumbitType.Update, Sender);

            LastModification = DateTime.Now;
        }

        /// <summary>
        /// Works like Close without the override: it writes status "2" and sets Deleted on a
        /// ShortMessage 2 / Coms 10 reply.
        /// </summary>
        public void Confirm()
        {
            if (!Permission)
            {
                DebugLog.Message("Confirm permission denied " + DocumentId);
                return;
            }

            var cLogic = new LogicCompose()
            {
                Header = new Header("/enq?=", 748, string.Format("{0,-24}", DocumentId)),
            };
            var pLogic = DoRequest(cLogic);

            pLogic.AktivUnit.Fields[pLogic.AktivUnit.Fields.Count - 1].Value = "2";

            DebugLog.Message("#Dorvero Confirm " + DocumentId);
            MivaTraLogic.Parameter = MivaTraLogic.Submit(pLogic, SumbitType.Update, Sender);

            if (MivaTraLogic.Parameter.AktivUnit.Message.ShortMessage == 2 && MivaTraLogic.Parameter.AktivUnit.Message.Coms == 10)
            {
                LastModification = DateTime.Now;
                Deleted = true;
            }
        }

        /// <summary>
        /// Writes the same fields as CommitNewItem but with status "1", after the permission check.
        /// The reply is stored in MivaTraLogic.Parameter without being inspected.
        /// </summary>
        public void Update()
        {
            if (!Permission)
            {
                DebugLog.Message("Update permission denied " + DocumentId);
                return;
            }

            var cLogic = new LogicCompose()
            {
                Header = new Header("/enq?=", 748, string.Format("{0,-24}", DocumentId)),
            };
            cLogic.SubfixBody.Add(new Trailer("filt", "1"));
            var pLogic = DoRequest(cLogic);

            pLogic.AktivUnit.Fields.UpdateField(6, 15, FollowUp);
            pLogic.AktivUnit.Fields.UpdateField(7, 15, Start);
            pLogic.AktivUnit.Fields.UpdateField(7, 24, Start);
            pLogic.AktivUnit.Fields.UpdateField(7, 30, End);
            pLogic.AktivUnit.Fields.UpdateField(7, 39, End);
            pLogic.AktivUnit.Fields.UpdateField(8, 15, Importance);
            pLogic.AktivUnit.Fields.UpdateField(11, 15, Subject);
            pLogic.AktivUnit.Fields.UpdateField(12, 15, Body);
            pLogic.AktivUnit.Fields.UpdateField(13, 15, RefDocument);
            pLogic.AktivUnit.Fields.UpdateField(21, 15, CategorieCode);
            pLogic.AktivUnit.Fields.UpdateField(28, 15, EntryID);
            pLogic.AktivUnit.Fields[pLogic.AktivUnit.Fields.Count - 1].Value = "1";

            DebugLog.Message("#Dorvero Update " + DocumentId);
            MivaTraLogic.Parameter = MivaTraLogic.Submit(pLogic, SumbitType.Update, Sender);

            LastModification = DateTime.Now;
        }

        public void UpdateEntryID(string entryId)
        {
            EntryID = entryId;
            UpdateEntryID();
        }

        /// <summary>
        /// Writes only the entry id, using a /put request for the document. Any server error is
        /// raised as a LogicDorveroParameterException carrying all error texts.
        /// </summary>
        public void UpdateEntryID()
        {
            if (!Permission)
            {
                DebugLog.Message("[Update] permission denied " + DocumentId);
                return;
            }

            var cLogic = new LogicCompose()
            {
                Header = new Header("/put =", 0, string.Format("0,{0},{1,-24}", 78, DocumentId)),
            };

            // Offset 3360 is the same offset GetExtentedValues reads EntryID from.
            cLogic.Field.Add(new Field(6, 24, 24, 0, DocumentId));
            cLogic.Field.Add(new Field(3360, 160, 160, 0, EntryID));

            var pLogic = DoRequest(cLogic);

            if (pLogic.HasError) throw new LogicDorveroParameterException(pLogic.AllErrors);
        }

        // Load Partisipant
        public void GetParticipant()
        {
            var cLogic = new LogicCompose()
            {
                Header = new Header("/enq?=", 93, string.Format("{0,-24}", DocumentId)),
                Sender = "TSync",
            };
            cLogic.Header.AdvKey = "2";
            cLogic.SubfixBody.Add(new Trailer("filt", "1"));

            var pLogic = DoRequest(cLogic);
        }

        /// <summary>
        /// Reply fields are matched by their offset X, so their order does not matter. A field
        /// missing from the reply leaves its property unchanged, except LastModification, which is
        /// always rebuilt from the date and time gathered in the loop.
        /// </summary>
        public void GetExtentedValues()
        {
            var dc = string.Empty;
            var dt = string.Empty;
            var pLogic = GetDokuemntExtented();

            foreach (ParameterField i in pLogic.AktivUnit.Fields)
            {
                switch (i.X)
                {
                    case 68:            //Date   // Client Date, Dorvero DateTime
                        dc = i.Value;
                        break;

                    case 76:            //Time   // Client Time, Dorvero Time
                        dt = i.Value;
                        break;

                    case 128:           //Status
                        // An unparsable status becomes -1.
                        Status = (Functions.GetIntValue(i.Value, -1));
                        break;

                    case 144:
                        permission = i.Value;
                        break;

                    case 544:
                        Body = i.Value;
                        break;

                    case 2690:
                        FollowUp = i.Value;
                        break;

                    case 3360:          //exchange EntryID (static 160)
                        EntryID = i.Value;
                        break;
                }
            }

            LastModification = Functions.ConvertDorveroDateTime(dc, dt, true, true);
        }

        //Helper
        private LogicDorveroParameter GetDokuemntExtented()
        {
            var CLogic = new LogicCompose()
            {
                Header = new Header("/get =", 0, string.Format("0,{0},{1,-24}", 78, DocumentId)),
            };

            CLogic.Field.Add(new Field(544, 1600, 1600, 0, string.Empty));
            CLogic.Field.Add(new Field(3360, 160, 160, 0, string.Empty));
            CLogic.Field.Add(new Field(68, 8, 4, 1, string.Empty));             //Client Date
            CLogic.Field.Add(new Field(76, 8, 4, 1, string.Empty));             //Client Time
            CLogic.Field.Add(new Field(144, 1, 1, 1, string.Empty));            //3 permissions
            CLogic.Field.Add(new Field(2690, 24, 24, 0, string.Empty));         //FollowUp Bruger
            CLogic.Field.Add(new Field(128, 1, 1, 1, string.Empty));            //Status

            return DoRequest(CLogic);
        }

        //Middleware
        private LogicDorveroParameter DoRequest(LogicCompose ComposeLogic)
        {
            // Sends synchronously through the shared socket and parses the reply together with the
            // request that produced it. Every server call in this class goes through here.
            return new LogicDorveroParameter(ComposeLogic, DorveroSocket.Pipe(ComposeLogic.ByteArray));
        }

        #endregion Methodes
    }
}
