/*
 * Represents one record in the remote system with start, end, subject and category, and keeps it
 * in step over a request pipe. Each operation builds a LogicCompose whose header holds a command,
 * a numeric code and DocumentId padded on the right to 24 characters. DoRequest sends the bytes
 * through DorveroSocket.Pipe and wraps the reply in a LogicDorveroParameter. Load reads fields by
 * row and column, then GetExtentedValues reads fields by offset. Writes re-read the record,
 * overwrite fields, set the last field to a status code and submit through MivaTraLogic, replacing
 * its Parameter. Permission, which gates most writes, depends on values that Load and
 * GetExtentedValues fill in.
 */
using Dorvero.Core.MivaTra.Compose;
using Dorvero.Core.MivaTra.Compose.Library;
using Dorvero.Core.MivaTra.DorveroParameter.Library;
using System;
using System.Linq;
using Dorvero.Core.MivaTra.DorveroParameter;
using Dorvero.Core.Debugging;
using Dorvero.Core.Communication;

namespace Dorvero.Core.MivaTra.Library
{
    public class DorveroItem
    {
        /// <summary>
        /// Permission code read from offset 144 by GetExtentedValues. The value "3" grants
        /// Permission to any user.
        /// </summary>
        private string permission;

        /// <summary>
        /// Connection object from CommunicationLogic.GetInstance, used by DoRequest for every
        /// request this item sends.
        /// </summary>
        private CommunicationLogic DorveroSocket { get; set; } = CommunicationLogic.GetInstance();
        private Debugging.Log DebugLog = Debugging.Log.GetInstance();
        /// <summary>
        /// Only DocumentId is set here, so the other properties keep their defaults until Load or
        /// DocumentInDorvero runs.
        /// </summary>
        public DorveroItem(DorveroParameter.Library.KeyAccount init, LogicMivaTra meLogic, string documentId)
        {
            this.InitKeyAccount = init;
            this.MivaTraLogic = meLogic;
            this.DocumentId = documentId;
        }

        /// <summary>
        /// Holds record values for an item with no DocumentId yet. Create later takes DocumentId
        /// from the new record's primary key.
        /// </summary>
        public DorveroItem(DorveroParameter.Library.KeyAccount init, LogicMivaTra meLogic, string categorieCode, string categorieName, string importance, DateTime start, DateTime end, string subject)
        {
            this.InitKeyAccount = init;
            this.MivaTraLogic = meLogic;
            this.CategorieCode = categorieCode;
            this.CategorieName = categorieName;
            this.Importance = importance;
            this.Start = start;
            this.End = end;
            this.Subject = subject;
        }

        public DorveroItem(DorveroParameter.Library.KeyAccount init, LogicMivaTra meLogic, string documentId, string categorieCode, string categorieName, string importance, DateTime start, DateTime end, string subject)
        {
            this.InitKeyAccount = init;
            this.MivaTraLogic = meLogic;
            this.DocumentId = documentId;
            this.CategorieCode = categorieCode;
            this.CategorieName = categorieName;
            this.Importance = importance;
            this.Start = start;
            this.End = end;
            this.Subject = subject;
        }

        /// <summary>
        /// Builds its own LogicMivaTra from the given parameter. With the other constructors, each
        /// write replaces the Parameter of the LogicMivaTra passed in by the caller.
        /// </summary>
        public DorveroItem(DorveroParameter.Library.KeyAccount init, LogicDorveroParameter parameter, string documentId, string categorieCode, string categorieName, string importance, DateTime start, DateTime end, string subject)
        {
            this.InitKeyAccount = init;
            this.MivaTraLogic = new LogicMivaTra(parameter);
            this.DocumentId = documentId;
            this.CategorieCode = categorieCode;
            this.CategorieName = categorieName;
            this.Importance = importance;
            this.Start = start;
            this.End = end;
            this.Subject = subject;
        }

        /// <summary>
        /// FollowUp becomes the current user's id, so Permission holds for this item without a
        /// load.
        /// </summary>
        public DorveroItem(DorveroParameter.Library.KeyAccount init, LogicMivaTra meLogic, string categorieCode, string categorieName, string importance, DateTime start, DateTime end, string subject, string body, string entryId, string refDockument)
        {
            this.InitKeyAccount = init;
            this.MivaTraLogic = meLogic;
            this.CategorieCode = categorieCode;
            this.CategorieName = categorieName;
            this.Importance = importance;
            this.Start = start;
            this.End = end;
            this.Subject = subject;
            this.Body = body;
            this.EntryID = entryId;
            this.FollowUp = InitKeyAccount.UserId;
            this.RefDocument = refDockument;
        }

        public bool Skip { get; set; }

        /// <summary>
        /// Normalises a letter, digit or English word to a code from "1" to "4". Any other input,
        /// null included, stores "0". Example: "B" or "Normal" gives "2", and "Medium" gives "0".
        /// Values read by Load pass through the same mapping.
        /// </summary>
        public string Importance
        {
            get => importance;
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
        /// Maps the stored code back to its word. "0" and the initial empty value give an empty
        /// string.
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
                    default:
                        return string.Empty;
                }
            }
        }
        public DateTime Start { get; set; }
        public DateTime End { get; set; }

        /// <summary>
        /// True when End is DateTime.MinValue or earlier than Start. Example: Start 10:00 and End
        /// 09:00 on the same day counts as all-day.
        /// </summary>
        public bool AllDayEvent { get => (End == DateTime.MinValue || End < Start) ? true : false; }

        /// <summary>
        /// Granted when the current user created the record or is its FollowUp, or when the
        /// permission code is "3". These values come from Load and GetExtentedValues, or FollowUp
        /// from the longest constructor.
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

        public string OutlookUpdateKey { get; set; }

        /// <summary>
        /// True once an EntryID is known, whether from a constructor, Load, GetExtentedValues or
        /// UpdateEntryID.
        /// </summary>
        public bool CreateItem { get => string.IsNullOrEmpty(EntryID) ? false : true; }
        /// <summary>
        /// Sends a lookup with code 277 for DocumentId. A reply whose message has Rollback above 0
        /// counts as absent and logs the first error if there is one. A reply with no message
        /// counts as found. When found, the full record is loaded, which takes two more requests.
        /// </summary>
        public bool DocumentInDorvero()
        {
            LogicCompose logicCompose = new LogicCompose
            { 
               Header = new Compose.Library.Header("/enq?=", 277, string.Format("{0,-24}", DocumentId))
            };

            var parameter = DoRequest(logicCompose);
            if (parameter.AktivUnit.Message != null && parameter.AktivUnit.Message.Rollback > 0)
            {
                if (!string.IsNullOrEmpty(parameter.FirstErrorMessage)) DebugLog.Message(parameter.FirstErrorMessage);
                return false;
            }
            Load();
            return true;

        }

        /// <summary>
        /// Load sets this from column 26 with 0 as the second GetIntValue argument.
        /// GetExtentedValues then sets it again from offset 128 with -1, and that later value is
        /// the one kept.
        /// </summary>
        public int Status { get; set; }
        /// <summary>
        /// Set only when Cancel, Close or Confirm receive the reply they test for.
        /// </summary>
        public bool Deleted { get; private set; }
        public string EntryID { get; set; } = string.Empty;
        /// <summary>
        /// Aftalenr.
        /// </summary>
        public string DocumentId { get; set; } = string.Empty;
        /// <summary>
        /// Aftaletype
        /// </summary>
        public string CategorieCode { get; set; } = string.Empty;
        public string CategorieName { get; set; } = string.Empty;
        /// <summary>
        /// Aftale oprettet af
        /// </summary>
        public string Sender { get; set; } = string.Empty;
        /// <summary>
        /// Backing field of Importance. It stays empty until the setter runs.
        /// </summary>
        private string importance = string.Empty;
        public string Subject { get; set; } = string.Empty;
        public string Body { get; set; } = string.Empty;
        /// <summary>
        /// Starts as the time this object was created. Load and GetExtentedValues replace it with
        /// the record's value, and each write sets it to the current time.
        /// </summary>
        public DateTime LastModification { get; set; } = DateTime.Now;
        public string RefDocument { get; set; } = string.Empty;
        public string FollowUp { get; set; } = string.Empty;
        /// <summary>
        /// Aftale oprettet af
        /// </summary>
        public string DocumentInit { get; set; } = string.Empty;
        public string Location { get; private set; } = string.Empty;
        private DorveroParameter.Library.KeyAccount InitKeyAccount { get; set; }
        private LogicMivaTra MivaTraLogic { get; set; }

        /// <summary>
        /// Keeps the current EntryID when rewriting the record.
        /// </summary>
        public void Update(string categorieCode, string categorieName, string importance, DateTime start, DateTime end, string subject, string body)
        {
            Update(categorieCode, categorieName, importance, start, end, subject, body, EntryID);
        }

        /// <summary>
        /// Copies the arguments into the properties, with Importance normalised, then writes
        /// through Update(). The properties change even if the permission check there blocks the
        /// write.
        /// </summary>
        public void Update(string categorieCode, string categorieName, string importance, DateTime start, DateTime end, string subject, string body, string entryID)
        {

            this.CategorieCode = categorieCode;
            this.CategorieName = categorieName;
            this.Importance = importance;
            this.Start = start;
            this.End = end;
            this.Subject = subject;
            this.Body = body;
            this.EntryID = entryID;
            Update();
        }

        /// <summary>
        /// Requests code 748 with the filt trailer and copies fields addressed by row and column,
        /// with date and time parts on one row as the inline comments mark. CategorieCode and
        /// CategorieName come from the same field, its Value and its D. GetExtentedValues then
        /// sends a second request that overrides Status, Body, FollowUp, EntryID and
        /// LastModification.
        /// </summary>
        public void Load()
        {

            LogicCompose logicCompose = new LogicCompose
            {
                Header = new Compose.Library.Header("/enq?=", 748, string.Format("{0,-24}", DocumentId)),
                Sender = this.Sender
            };
            logicCompose.SubfixBody.Add(new Compose.Library.Trailer("filt", "1"));
            var parameter = DoRequest(logicCompose);
            // DocumentInit and FollowUp set here are what Permission compares the current user
            // against.
            DocumentInit = parameter.AktivUnit.Fields.GetField(4, 15).Value;
            FollowUp = parameter.AktivUnit.Fields.GetField(6, 15).Value;

            Start = Constants.Functions.ConvertDorveroDateTime(
                    parameter.AktivUnit.Fields.GetField(7, 15).Value,  //dato
                    parameter.AktivUnit.Fields.GetField(7, 24).Value   //tid    
            );

            End = Constants.Functions.ConvertDorveroDateTime(
                  parameter.AktivUnit.Fields.GetField(7, 30).Value,  //dato
                  parameter.AktivUnit.Fields.GetField(7, 39).Value   //tid
            );

            Importance = parameter.AktivUnit.Fields.GetField(8, 15).Value;
            Subject = parameter.AktivUnit.Fields.GetField(11, 15).Value;
            Body = parameter.AktivUnit.Fields.GetField(12, 15).Value;
            RefDocument = parameter.AktivUnit.Fields.GetField(13, 15).Value;
            CategorieCode = parameter.AktivUnit.Fields.GetField(21, 15).Value;
            CategorieName = parameter.AktivUnit.Fields.GetField(21, 15).D;
            Location = parameter.AktivUnit.Fields.GetField(25, 15).Value;
            Status = Constants.Functions.GetIntValue(parameter.AktivUnit.Fields.GetField(26, 15).Value, 0); ;
            EntryID = parameter.AktivUnit.Fields.GetField(28, 15).Value;
            LastModification = Constants.Functions.ConvertDorveroDateTime(
                    parameter.AktivUnit.Fields.GetField(29, 15).Value,  //dato
                    parameter.AktivUnit.Fields.GetField(29, 24).Value   //tid    
            );
            GetExtentedValues();
        }
        public void Cancel()
        {
            this.Cancel(false);
        }

        /// <summary>
        /// With override true, the Permission check is skipped. The method re-reads the record,
        /// sets its last field to "3" and submits it as an update. Deleted and LastModification
        /// change only when the reply has ShortMessage 2 and Coms 10; otherwise they stay as they
        /// were.
        /// </summary>
        public void Cancel(bool @override)
        {
            if (!Permission && !@override)
            {
                DebugLog.Message("Cancel permission denied " + DocumentId);
                return;
            }

            LogicCompose LogicCompose = new LogicCompose
            {
                Header = new Compose.Library.Header("/enq?=", 748, string.Format("{0,-24}", DocumentId))
            };
            var parameter = DoRequest(LogicCompose);
            // The last field carries the status code each write sets: "3" here, "2" for Close,
            // Confirm and CommitNewItem, and "1" for Update.
            parameter.AktivUnit.Fields.Last().Value = "3";
            DebugLog.Message("#Dorvero Cancel " + DocumentId);
            MivaTraLogic.Parameter = MivaTraLogic.Submit(parameter, SumbitType.Update, Sender);
            if (MivaTraLogic.Parameter.AktivUnit.Message.ShortMessage == 2 && MivaTraLogic.Parameter.AktivUnit.Message.Coms == 10)
            {
                LastModification = DateTime.Now;
                Deleted = true;
            }
        }
        public void Close()
        {
            this.Close(false);
        }

        /// <summary>
        /// Same steps as Cancel but with status code "2". Deleted is also set on the same success
        /// reply.
        /// </summary>
        public void Close(bool @override)
        {
            if (!Permission && !@override)
            {
                DebugLog.Message("Close permission denied " + DocumentId);
                return;
            }
            LogicCompose LogicCompose = new LogicCompose
            {
                Header = new Compose.Library.Header("/enq?=", 748, string.Format("{0,-24}", DocumentId))
            };
            var parameter = DoRequest(LogicCompose);
            parameter.AktivUnit.Fields.Last().Value = "2";
            DebugLog.Message("#Dorvero Close " + DocumentId);
            MivaTraLogic.Parameter = MivaTraLogic.Submit(parameter, SumbitType.Update, Sender);
            if (MivaTraLogic.Parameter.AktivUnit.Message.ShortMessage == 2 && MivaTraLogic.Parameter.AktivUnit.Message.Coms == 10)
            {
                LastModification = DateTime.Now;
                Deleted = true;
            }
        }

        /// <summary>
        /// CreateNewDocument with the given id produces the new record. Its primary key becomes
        /// DocumentId before CommitNewItem writes this item's values into it.
        /// </summary>
        public void Create(string documentId)
        {
            MivaTraLogic.Parameter = MivaTraLogic.CreateNewDocument(documentId);
            DocumentId = MivaTraLogic.Parameter.AktivUnit.Fields.PrimaryKey;
            CommitNewItem();
        }
        public void Create()
        {
            // A non-empty RefDocument becomes the id passed to CreateNewDocument.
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
        /// Runs no Permission check and no reply test. It reads the new record, writes the same
        /// columns Update does with status code "2", and sets LastModification to the current time
        /// whatever the reply.
        /// </summary>
        private void CommitNewItem()
        {
            LogicCompose LogicCompose = new LogicCompose
            {
                Header = new Compose.Library.Header("/enq?=", 748, string.Format("{0,-24}", DocumentId))
            };
            LogicCompose.SubfixBody.Add(new Compose.Library.Trailer("filt", "1"));
            var parameter = DoRequest(LogicCompose);

            parameter.AktivUnit.Fields.UpdateField(6, 15, FollowUp);
            // Start and End each go into two columns, the date and time positions Load reads them
            // back from.
            parameter.AktivUnit.Fields.UpdateField(7, 15, this.Start);
            parameter.AktivUnit.Fields.UpdateField(7, 24, this.Start);
            parameter.AktivUnit.Fields.UpdateField(7, 30, this.End);
            parameter.AktivUnit.Fields.UpdateField(7, 39, this.End);
            parameter.AktivUnit.Fields.UpdateField(8, 15, Importance);
            parameter.AktivUnit.Fields.UpdateField(11, 15, Subject);
            parameter.AktivUnit.Fields.UpdateField(12, 15, Body);
            parameter.AktivUnit.Fields.UpdateField(13, 15, RefDocument);
            parameter.AktivUnit.Fields.UpdateField(21, 15, CategorieCode);
            parameter.AktivUnit.Fields.UpdateField(28, 15, this.EntryID);
            parameter.AktivUnit.Fields.Last().Value = "2";
            DebugLog.Message("#Dorvero CommitNewItem " + DocumentId);
            MivaTraLogic.Parameter = MivaTraLogic.Submit(parameter, SumbitType.Update, Sender);
            LastModification = DateTime.Now;
        }
        /// <summary>
        /// Sends the same request as Close(false): status code "2", with Deleted set on the same
        /// success reply.
        /// </summary>
        public void Confirm()
        {
            if (!Permission)
            {
                DebugLog.Message("Confirm permission denied " + DocumentId);
                return;
            }
            LogicCompose LogicCompose = new LogicCompose
            {
                Header = new Compose.Library.Header("/enq?=", 748, string.Format("{0,-24}", DocumentId))
            };
            var parameter = DoRequest(LogicCompose);
            parameter.AktivUnit.Fields.Last().Value = "2";
            DebugLog.Message("#Dorvero Confirm " + DocumentId);
            MivaTraLogic.Parameter = MivaTraLogic.Submit(parameter, SumbitType.Update, Sender);
            if (MivaTraLogic.Parameter.AktivUnit.Message.ShortMessage == 2 && MivaTraLogic.Parameter.AktivUnit.Message.Coms == 10)
            {
                LastModification = DateTime.Now;
                Deleted = true;
            }
        }

        public void Update()
        {
            Update(EntryID);
        }

        /// <summary>
        /// Writes the current property values and the given entryId with status code "1". The
        /// entryId goes only into the record, so this item's EntryID keeps its value. A rejected
        /// write is logged and sends no request.
        /// </summary>
        public void Update(string entryId)
        {
            if (!Permission)
            {
                DebugLog.Message("Update permission denied " + DocumentId);
                return;
            }
            LogicCompose LogicCompose = new LogicCompose
            {
                Header = new Compose.Library.Header("/enq?=", 748, string.Format("{0,-24}", DocumentId)),
                Sender = this.Sender
            };
            LogicCompose.SubfixBody.Add(new Compose.Library.Trailer("filt", "1"));
            var parameter = DoRequest(LogicCompose);
            parameter.AktivUnit.Fields.UpdateField(6, 15, FollowUp);
            parameter.AktivUnit.Fields.UpdateField(7, 15, this.Start);
            parameter.AktivUnit.Fields.UpdateField(7, 24, this.Start);
            parameter.AktivUnit.Fields.UpdateField(7, 30, this.End);
            parameter.AktivUnit.Fields.UpdateField(7, 39, this.End);
            parameter.AktivUnit.Fields.UpdateField(8, 15, Importance);
            parameter.AktivUnit.Fields.UpdateField(11, 15, Subject);
            parameter.AktivUnit.Fields.UpdateField(12, 15, Body);
            parameter.AktivUnit.Fields.UpdateField(13, 15, RefDocument);
            parameter.AktivUnit.Fields.UpdateField(21, 15, CategorieCode);
            parameter.AktivUnit.Fields.UpdateField(28, 15, entryId);
            parameter.AktivUnit.Fields.Last().Value = "1";
            DebugLog.Message("#Dorvero Update " + DocumentId);
            MivaTraLogic.Parameter = MivaTraLogic.Submit(parameter, SumbitType.Update, Sender);
            LastModification = DateTime.Now;
        }

        /// <summary>
        /// Both values are stored on the item before writing, so they stay set even if the
        /// permission check blocks the write.
        /// </summary>
        public void UpdateEntryID(string entryId, string updateKey)
        {
            EntryID = entryId;
            OutlookUpdateKey = updateKey;
            UpdateEntryID();
        }
        /// <summary>
        /// Writes DocumentId, EntryID and OutlookUpdateKey with a "/put =" request, at offsets 3360
        /// and 384, the same ones GetDokuemntExtented reads. Unlike the other writes, it throws
        /// LogicDorveroParameterException when the reply has errors.
        /// </summary>
        public void UpdateEntryID()
        {
            if (!Permission)
            {
                DebugLog.Message("[Update] permission denied " + DocumentId);
                return;
            }
            LogicCompose LogicCompose = new LogicCompose
            {
                Header = new Compose.Library.Header("/put =", 0, string.Format("0,78,{0,-24}", DocumentId))
            };
            LogicCompose.Field.Add(new Field(6, 24, 24, 0, DocumentId));
            LogicCompose.Field.Add(new Field(3360, 160, 160, 0, EntryID));
            LogicCompose.Field.Add(new Field(384, 64, 64, 0, OutlookUpdateKey));
            var parameter = DoRequest(LogicCompose);
            if (parameter.HasError) throw new LogicDorveroParameterException(parameter.AllErrors);
        }

        /// <summary>
        /// Metode til at få tilgang til deltager på aftale
        /// </summary>
        public void GetParticipant()
        {
            LogicCompose LogicCompose = new LogicCompose
            {
                Header = new Compose.Library.Header("/enq?=", 93, string.Format("{0,-24}", DocumentId)),
                Sender = "TSync"
            };
            LogicCompose.Header.AdvKey = "2";
            LogicCompose.SubfixBody.Add(new Compose.Library.Trailer("filt", "1"));
            var parameter = DoRequest(LogicCompose);
        }
        /// <summary>
        /// Dispatches on each returned field's X offset, so a field missing from the reply leaves
        /// its property unchanged. Date and time parts are gathered first and combined into
        /// LastModification after the loop. If either part is absent, an empty string reaches
        /// ConvertDorveroDateTime.
        /// </summary>
        public void GetExtentedValues()
        {
            string sysRegDatoDorvero = string.Empty;
            string sysTidDorvero = string.Empty;
            foreach (var item in GetDokuemntExtented().AktivUnit.Fields)
            {
                switch (item.X)
                {
                    case 68: sysRegDatoDorvero = item.Value; break;
                    case 76: sysTidDorvero = item.Value; break;
                    // The second argument is -1 here, where Load passes 0.
                    case 128: Status = Constants.Functions.GetIntValue(item.Value, -1); break;
                    case 144: permission = item.Value; break;
                    case 384: OutlookUpdateKey = item.Value; break;
                    case 544: Body = item.Value; break;
                    case 2690: FollowUp = item.Value; break;
                    case 3360: EntryID = item.Value; break;
                }
            }
            LastModification = Constants.Functions.ConvertDorveroDateTime(sysRegDatoDorvero, sysTidDorvero, true, true);

        }
        /// <summary>
        /// Builds a "/get =" request listing each wanted offset with an empty value. These offsets
        /// are the cases GetExtentedValues switches on, so a new one must be added in both places.
        /// </summary>
        private LogicDorveroParameter GetDokuemntExtented()
        {
            LogicCompose LogicCompose = new LogicCompose
            {
                Header = new Compose.Library.Header("/get =", 0, string.Format("0,78,{0,-24}", DocumentId))
            };
            LogicCompose.Field.Add(new Field(544, 1600, 1600, 0, string.Empty));
            LogicCompose.Field.Add(new Field(3360, 160, 160, 0, string.Empty));
            LogicCompose.Field.Add(new Field(68, 8, 4, 1, string.Empty));
            LogicCompose.Field.Add(new Field(76, 8, 4, 1, string.Empty));
            LogicCompose.Field.Add(new Field(144, 1, 1, 1, string.Empty));
            LogicCompose.Field.Add(new Field(2690, 24, 24, 0, string.Empty));
            LogicCompose.Field.Add(new Field(128, 1, 1, 1, string.Empty));
            LogicCompose.Field.Add(new Field(384, 64, 64, 0, string.Empty));
            return DoRequest(LogicCompose);
        }
        /// <summary>
        /// Sends the composed bytes through DorveroSocket.Pipe and parses the raw reply together
        /// with the request that produced it. Every call is a full round trip, and nothing here
        /// checks the reply for errors.
        /// </summary>
        private LogicDorveroParameter DoRequest(LogicCompose ComposeLogic)
        {
            return new LogicDorveroParameter(ComposeLogic, DorveroSocket.Pipe(ComposeLogic.ByteArray));
        }
    }
}
