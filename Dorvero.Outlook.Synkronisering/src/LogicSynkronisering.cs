/*
 * Runs a two-way sync between Outlook calendar appointments and the Dorvero server's calendar
 * documents. Synkronisering wraps Synkroniser. Synkroniser first reuses or creates a session, then
 * reads the calendar span and the clock offset to the server. It then loads both item lists and
 * makes two passes: OutlookItems, then DorveroItems. Skip flags set in the first pass and in item
 * creation keep the second pass from handling an item again. Conflicts go to a Dialog unless
 * auto-update or slave mode picks the result. Settings and the clock offset are shared through the
 * ConfigLogic singleton.
 */
using Microsoft.Office.Interop.Outlook;
using Dorvero.Core.Communication;
using Dorvero.Core.Communication.Library;
using Dorvero.Core.Config;
using Dorvero.Core.Constants;
using Dorvero.Core.Constants.Library;
using Dorvero.Core.Debugging;
using Dorvero.Core.MivaTra;
using Dorvero.Core.MivaTra.Library;
using Dorvero.Core.MivaTra.DorveroParameter;
using Dorvero.Core.MivaTra.DorveroParameter.Library;
using Dorvero.Core.Session;
using Dorvero.Office.Extension.Outlook;
using Dorvero.Office.Extension.Outlook.Library;
using Dorvero.Outlook.Synkronisering.Framework;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace Dorvero.Outlook.Synkronisering
{
    public partial class LogicSynkronisering
    {
        /// <summary>
        /// Starts as a default instance and is replaced in Synkroniser once a session parameter and
        /// key account exist; the sync passes use the list of items it holds.
        /// </summary>
        private LogicMivaTra mivaTra;
        private Log Log { get; }
        private LogicConfig ConfigLogic { get; }
        private LogicSession SessionLogic { get; }
        private CommunicationLogic SocketLogic { get; }

        /// <summary>
        /// All collaborators except mivaTra are process-wide singletons fetched by GetInstance, so
        /// state such as ServerDiffInSec and StartDate is shared with other users of those
        /// singletons.
        /// </summary>
        public LogicSynkronisering()
        {
            Log = Log.GetInstance();
            ConfigLogic = LogicConfig.GetInstance();
            SessionLogic = LogicSession.GetInstance();
            SocketLogic = CommunicationLogic.GetInstance();
            mivaTra = new LogicMivaTra();
            Log.Message("Ctor: LogicSynkronisering");
            _logicOutlook = LogicOutlookExtension.GetInstance();
        }

        public LogicOutlookExtension LogicOutlook { get { return _logicOutlook; } }

        public void GetLastModTimes()
        {
            // Sets the Outlook window to start 90 days back before asking the extension for
            // modification times.
            LogicOutlook.StartDate = DateTime.Now.AddDays(-90);
            LogicOutlook.GetLastModTimes();
        }

        public async Task Synkronisering()
        {
            try
            {
                await Synkroniser();
            }
            finally
            {
                // Runs in finally so the running flag is cleared even when Synkroniser throws, for
                // example the CommunicationException raised on a failed login.
                ConfigLogic.ThreadRuning = false;
            }
        }

        private async Task Synkroniser()
        {
            Log.Message("Synkronisering Started");
            // The second argument is passed as false; its effect lies inside ChangeServer.
            SocketLogic.ChangeServer(ConfigLogic.OutlookConfig.HostServer, false);
            // Tries to make the priority with this fixed GUID the active one; the comparison below
            // tells whether that succeeded.
            SessionLogic.Prioritys.SetAktivByGuid("244d8f85-bf6b-48cd-9491-a056fc98dcd0");
            if (SessionLogic.Prioritys.Aktiv != null && SessionLogic.Prioritys.Aktiv.GuidString == "244d8f85-bf6b-48cd-9491-a056fc98dcd0")
            {
                // Session already present: mivaTra is rebuilt from the stored parameter and key
                // account, and no login or category refresh happens.
                mivaTra = new LogicMivaTra(SessionLogic.Prioritys.Aktiv.Parameter, SessionLogic.Prioritys.Aktiv.KeyAccount);
                await Task.Run(() => {
                    CalanderSpan();
                });
                await Task.Run(() => {
                    GetServerTimeDifference();
                });
            }
            else
            {
                // No stored session: logs in first, and a null result means InitLogin did not
                // return the expected form.
                var response = DorveroLogin();
                if (response == null)
                {
                    Log.Message("Synkronisering Fail DorveroLogin");
                    SocketLogic.Close();
                    return;
                }
                if (response.HasError)
                    throw new CommunicationException(response.AllErrors);
                // Registers the login result under the same GUID, so the next run takes the reuse
                // branch above.
                SessionLogic.CreatePriority(ConfigLogic.OutlookConfig.HostServer, response, mivaTra.KeyAccount, "244d8f85-bf6b-48cd-9491-a056fc98dcd0");
                await Task.Run(() => {
                    CalanderSpan();
                });
                await Task.Run(() => {
                    GetServerTimeDifference();
                });
                // Categories are refreshed only in the login branch, and the flag is cleared so
                // later runs on this mivaTra skip the refresh.
                if (mivaTra.UpdateCategorys)
                {
                    await Task.Run(() => {
                        SessionLogic.Prioritys.Aktiv.DocumentTypes.GetDocumentTypes();
                    });
                    await Task.Run(() => {
                        UpdateOutlookCategory();
                    });
                    mivaTra.UpdateCategorys = false;
                }
            }
            try
            {
                // Each step is awaited in turn, so the steps run one after another on pool
                // threads, never overlapping.
                await Task.Run(() => {
                    mivaTra.GetCalanderItems("TSync");
                });
                Log.Message(string.Format("Synkronisering GetDorveroItems: {0}", mivaTra.DorveroItems.Count));
            }
            catch (MivaTraException ex)
            {
                // A MivaTraException while fetching Dorvero items ends the run after closing the
                // socket; no Outlook items are touched.
                Log.Message(string.Concat("DorveroException(", ex.Message, ")"));
                SocketLogic.Close();
                return;
            }
            await Task.Run(() => {
                LogicOutlook.GetItems();
            });
            Log.Message(string.Format("Synkronisering GetOutlookItems: {0}", LogicOutlook.Items.Count));
            // OutlookItems must run before DorveroItems: it marks matched Dorvero items as Skip so
            // the second pass leaves them alone.
            await Task.Run(() => {
                OutlookItems();
            });

            await Task.Run(() => {
                DorveroItems();
            });

            ConfigLogic.ThreadRuning = false;
            SocketLogic.Close();
        }

        /// <summary>
        /// Only non-private Outlook items in an active category take part. An item with a Reference
        /// is matched to its Dorvero document, and an item without one gets a new Dorvero document.
        /// </summary>
        private void OutlookItems()
        {
            foreach (OutlookAppointmentItem item in LogicOutlook.Items)
            {
                if (VaildCategory(item.CategorieName) && item.Sensitivity != OlSensitivity.olPrivate)
                {
                    Log.Message(string.Concat("Synkronisering.OutlookItem: '", item.Reference, ":",item.Subject,"'"));
                    if (!string.IsNullOrEmpty(item.Reference))
                    {
                        DorveroItem dorveroItem = mivaTra.GetItemByReference(item.Reference);
                        if (dorveroItem == null)
                        {
                            // The reference is not among the fetched items, so the document is
                            // looked up directly; if it exists with Status above 0 the Outlook
                            // copy is offered for deletion.
                            dorveroItem = new DorveroItem(mivaTra.Parameter.KeyAccount, mivaTra, item.Reference);
                            if (dorveroItem.DocumentInDorvero() && dorveroItem.Status > 0)
                                DorveroItemIsCloseOrCanceled(item);
                        }
                        else if (!dorveroItem.Skip)
                        {
                            // Marked so the DorveroItems pass ignores this already-matched
                            // document.
                            dorveroItem.Skip = true;

                            // Shifts the server timestamp onto the client clock; with
                            // ServerDiffInSec = 5 and a Dorvero time of 10:00:05, sDay becomes
                            // 10:00:00.
                            DateTime sDay = dorveroItem.LastModification.AddSeconds(ConfigLogic.ServerDiffInSec*(-1));

                            // A positive cmp means the Dorvero side is newer, and a negative cmp
                            // means the Outlook side is newer.
                            int cmp = sDay.CompareTo(item.LastModification);

                            TimeSpan ts = sDay.Subtract(item.LastModification);

                            Log.Message(dorveroItem.DocumentId+" lastModification");
                            Log.Message(sDay.ToLongDateString() + ":" + sDay.ToLongTimeString() + " Dorvero");
                            Log.Message(item.LastModification.ToLongDateString() + ":" + item.LastModification.ToLongTimeString() + " Outlook");
                            var tss = ts.TotalSeconds*(-1);
                            Log.Message(string.Format("TotalSeconds: {0}", tss));
                            // For parameter versions above 46 the update keys replace the
                            // timestamp result. An empty stored key gives 1 (Dorvero wins), a
                            // matching key gives 0 (no change) and a differing non-empty key gives
                            // -1 (Outlook wins).
                            if (mivaTra.Parameter.Version.Number > 46)
                            {
                                Log.Message("#Out:" + item.UpdateKey+" Dorvero: "+ dorveroItem.OutlookUpdateKey);
                                if (string.IsNullOrEmpty(dorveroItem.OutlookUpdateKey))
                                    cmp = 1;
                                if (item.UpdateKey.Equals(dorveroItem.OutlookUpdateKey) )
                                    cmp = 0;
                                if (!item.UpdateKey.Equals(dorveroItem.OutlookUpdateKey) && !string.IsNullOrEmpty(dorveroItem.OutlookUpdateKey))
                                    cmp = -1;
                            }
                            // Slave mode or missing permission forces Dorvero to win, overriding
                            // any earlier result.
                            if (ConfigLogic.ProfileConfig.SlaveStatus || !dorveroItem.Permission)
                                cmp = 1;
                            // Skips equal items. For versions up to 46 it also skips items whose
                            // time difference is within the tolerance from UpdateItem; for
                            // versions above 46 the tolerance is ignored.
                            if (cmp == 0 || !(UpdateItem((int)ts.TotalSeconds) || mivaTra.Parameter.Version.Number > 46))
                                continue;
                            if (cmp > 0)
                            {
                                DorveroLastUpdated(dorveroItem, item);
                            }
                            else if (cmp < 0)
                            {
                                OutlookLastUpdated(dorveroItem, item);
                            }
                        }
                    }
                    else
                        CreateDorveroItem(item);
                }
            }
        }
        /// <summary>
        /// Returns whether the absolute difference exceeds SyncTidDif; with SyncTidDif 60, -45
        /// gives 45 and returns false, while 90 returns true.
        /// </summary>
        private bool UpdateItem(int Seconds)
        {
            var newSeconds = Seconds;
            if (newSeconds < 0)
                newSeconds = newSeconds * (-1);
            if (newSeconds <= ConfigLogic.UserConfig.SyncTidDif)
                return false;
            return true;
        }

        /// <summary>
        /// Outlook is newer: by default Outlook's data is written to Dorvero. The dialog is offered
        /// only when auto-update is off, slave mode is off and the user has permission. Any result
        /// other than Yes or No changes nothing.
        /// </summary>
        private void OutlookLastUpdated(DorveroItem dorveroItem, OutlookAppointmentItem outlookItem)
        {
            var Switch = DialogResult.Yes;
            if (!ConfigLogic.UserConfig.OutlookAutoUpdate && !ConfigLogic.ProfileConfig.SlaveStatus && dorveroItem.Permission)
            {
                // Passes the Outlook item first; DorveroLastUpdated passes the Dorvero item first.
                var dialog = new Dialog(outlookItem, dorveroItem);
                Switch = dialog.ShowDialog();
            }
            Log.Message(string.Concat("[OutlookLastUpdated ",DateTime.Now.ToLongTimeString(),"] Main ",dorveroItem.DocumentId));
            switch (Switch)
            {
                case DialogResult.Yes:
                    dorveroItem.Update(SessionLogic.Prioritys.Aktiv.DocumentTypes.GetCategorieCodeByName(outlookItem.CategorieName), outlookItem.CategorieName, outlookItem.DorveroImportance, outlookItem.Start, outlookItem.End, outlookItem.Subject, outlookItem.Body, outlookItem.EntryID);
                    // Records the current EntryID and UpdateKey on the Dorvero side, so the next
                    // run sees matching keys and reports no change.
                    dorveroItem.UpdateEntryID(outlookItem.EntryID, outlookItem.UpdateKey);
                    outlookItem.Update();
                    Log.Message(string.Concat("[OutlookLastUpdated ", DateTime.Now.ToLongTimeString(), "] Dorvero ", outlookItem.Reference));
                    break;
                case DialogResult.No:
                    // No keeps Dorvero's version and overwrites the Outlook item with it,
                    // including its DocumentId and category.
                    outlookItem.Update(dorveroItem.Subject, dorveroItem.Body, dorveroItem.Location, dorveroItem.AllDayEvent, dorveroItem.Start, dorveroItem.End, dorveroItem.Importance, dorveroItem.DocumentId, dorveroItem.CategorieName);
                    dorveroItem.UpdateEntryID(outlookItem.EntryID, outlookItem.UpdateKey);
                    Log.Message(string.Concat("[OutlookLastUpdated ", DateTime.Now.ToLongTimeString(), "] Outlook ", dorveroItem.DocumentId));
                    break;
            }
        }
        /// <summary>
        /// Dorvero is newer: by default Dorvero's data overwrites Outlook, and No pushes Outlook's
        /// data to Dorvero instead. The dialog gating matches OutlookLastUpdated.
        /// </summary>
        private void DorveroLastUpdated(DorveroItem dorveroItem, OutlookAppointmentItem outlookItem)
        {
            var Switch = DialogResult.Yes;
            if (!ConfigLogic.UserConfig.OutlookAutoUpdate && !ConfigLogic.ProfileConfig.SlaveStatus && dorveroItem.Permission)
            {
                var dialog = new Dialog(dorveroItem, outlookItem);
                Switch = dialog.ShowDialog();
            }
            Log.Message(string.Concat("[DorveroLastUpdated ", DateTime.Now.ToLongTimeString(), "] Main ", dorveroItem.DocumentId));
            switch (Switch)
            {
                case DialogResult.Yes:
                    outlookItem.Update(dorveroItem.Subject, dorveroItem.Body, dorveroItem.Location, dorveroItem.AllDayEvent, dorveroItem.Start, dorveroItem.End, dorveroItem.Importance, dorveroItem.DocumentId, dorveroItem.CategorieName);
                    dorveroItem.UpdateEntryID(outlookItem.EntryID, outlookItem.UpdateKey);
                    Log.Message(string.Concat("[DorveroLastUpdated ", DateTime.Now.ToLongTimeString(), "] Outlook ", dorveroItem.DocumentId));
                    break;
                case DialogResult.No:
                    dorveroItem.Update(SessionLogic.Prioritys.Aktiv.DocumentTypes.GetCategorieCodeByName(outlookItem.CategorieName), outlookItem.CategorieName, outlookItem.DorveroImportance, outlookItem.Start, outlookItem.End, outlookItem.Subject, outlookItem.Body);
                    dorveroItem.UpdateEntryID(outlookItem.EntryID, outlookItem.UpdateKey);
                    // Writes the DocumentId back into the Outlook item's Reference before saving
                    // it, keeping the link for later runs.
                    outlookItem.Reference = dorveroItem.DocumentId;
                    outlookItem.Update();
                    Log.Message(string.Concat("[DorveroLastUpdated ", DateTime.Now.ToLongTimeString(), "] Dorvero ", outlookItem.Reference));
                    break;
            }
        }

        /// <summary>
        /// Handles an Outlook item whose Dorvero document exists with Status above 0. Yes deletes
        /// the Outlook appointment and No creates a new Dorvero document from it.
        /// </summary>
        private void DorveroItemIsCloseOrCanceled(OutlookAppointmentItem item)
        {
            var Switch = DialogResult.Yes;
            if (!ConfigLogic.UserConfig.OutlookAutoUpdate && !ConfigLogic.ProfileConfig.SlaveStatus && item.MeetingStatus != OlMeetingStatus.olMeetingReceived)
            {
                var dialog = new Dialog(item);
                Switch = dialog.ShowDialog();
            }
            // Slave mode and received meeting invitations always delete, whatever the dialog
            // returned.
            if (ConfigLogic.ProfileConfig.SlaveStatus || item.MeetingStatus == OlMeetingStatus.olMeetingReceived)
                Switch = DialogResult.Yes;
            Log.Message("DorveroItemNotFound:" + Switch.ToString());
            switch (Switch)
            {
                case DialogResult.Yes:
                    item.Delete();
                    break;
                case DialogResult.No:
                    CreateDorveroItem(item);
                    break;
            }
        }

        /// <summary>
        /// Covers only Dorvero items starting on or after StartDate that are in an active category
        /// and were not marked Skip by earlier steps.
        /// </summary>
        private void DorveroItems()
        {
            foreach (DorveroItem item in mivaTra.DorveroItems.FindAll(x => x.Start >= LogicOutlook.StartDate))
            {
                item.Sender = "TSync";
                if (VaildCategory(item.CategorieName) && !item.Skip)
                {
                    Log.Message(string.Concat("Synkronisering.DorveroItem: '", item.DocumentId, ":", item.Subject, "'"));
                    // A Dorvero item with an EntryID and permission was linked to Outlook before;
                    // other items get an Outlook copy unconditionally at the end of the loop.
                    if (!string.IsNullOrEmpty(item.EntryID) && item.Permission)
                    {
                        OutlookAppointmentItem oItem = LogicOutlook.GetItemById(item.EntryID);
                        if (oItem == null)
                        {
                            // The EntryID no longer resolves, but an Outlook item carrying this
                            // DocumentId does, so the link is refreshed instead of creating a
                            // duplicate.
                            oItem = LogicOutlook.GetItemByReference(item.DocumentId);
                            if(oItem != null)
                            {
                                item.UpdateEntryID(oItem.EntryID, oItem.UpdateKey);
                                item.Skip = true;
                                continue;
                            }
                        }
                        // No Outlook item references the document. Yes closes the Dorvero document
                        // and No recreates the Outlook appointment; slave mode always recreates.
                        // This check runs even when the EntryID lookup above found an item.
                        if(LogicOutlook.GetItemByReference(item.DocumentId) == null)
                        {
                            var Switch = DialogResult.Yes;
                            if (!ConfigLogic.UserConfig.OutlookAutoUpdate && !ConfigLogic.ProfileConfig.SlaveStatus)
                            {
                                var dialog = new Dialog(item);
                                Switch = dialog.ShowDialog();
                            }
                            if (ConfigLogic.ProfileConfig.SlaveStatus)
                                Switch = DialogResult.No;
                            switch (Switch)
                            {
                                case DialogResult.Yes:
                                    item.Close();
                                    break;
                                case DialogResult.No:
                                    CreateOutlookItem(item, true);
                                    break;
                            }
                            item.Skip = true;
                            continue;
                        }
                        // An Outlook item already references this document, and OutlookItems
                        // handled any differences.
                        continue;
                    }
                    // Override is true, so the permission check in CreateOutlookItem is bypassed
                    // here.
                    CreateOutlookItem(item, true);
                }
            }
        }

        /// <summary>
        /// Invalid Outlook items are only logged. Valid ones become a new Dorvero document appended
        /// to mivaTra's list and created on the server.
        /// </summary>
        private void CreateDorveroItem(OutlookAppointmentItem item)
        {     
            if (!item.Vaild)
            {
                Log.Message("#Outlook Item Not Vaild: " + item.Subject + ": " + item.Start.ToShortDateString()+":"+ item.Start.ToShortTimeString());
                return;
            }
            mivaTra.DorveroItems.Add(new DorveroItem(mivaTra.KeyAccount, mivaTra, SessionLogic.Prioritys.Aktiv.DocumentTypes.GetCategorieCodeByName(item.CategorieName), item.CategorieName, item.DorveroImportance, item.Start, item.End, item.Subject, item.Body, item.EntryID, item.Reference));
            DorveroItem newItem = mivaTra.DorveroItems.Last();
            Log.Message("#Dorvero Created: " + newItem.Subject);
            newItem.Create();
            // Skip keeps the DorveroItems pass from making an Outlook copy of the document just
            // created from Outlook.
            newItem.Skip = true;
            // Storing the new DocumentId as the Outlook Reference links the pair, so the next run
            // matches them.
            item.Reference = newItem.DocumentId;
            item.Save();
            item.Update();
        }

        private void CreateOutlookItem(DorveroItem item)
        {
            CreateOutlookItem(item, false);
        }

        /// <summary>
        /// Without permission, a new Outlook item is created only when Override is true. The new
        /// item is added to the extension's list, and its EntryID and UpdateKey are stored on the
        /// Dorvero item.
        /// </summary>
        private void CreateOutlookItem(DorveroItem item, bool Override)
        {
            if (!item.Permission && !Override)
            {
                Log.Message("#Dorvero Item (Not Vaild): " + item.Subject + ": " + item.Start.ToShortDateString() + ":" + item.Start.ToShortTimeString());
                return;
            }
            LogicOutlook.Items.Add(new OutlookAppointmentItem(LogicOutlook.CreateBlankItem(), item.Subject, item.Body, item.Location, item.AllDayEvent, item.Start, item.End, item.Importance, item.DocumentId, item.CategorieName));         
            // Last() returns the item just added, because Add appends to the list.
            OutlookAppointmentItem oItem = LogicOutlook.Items.Last();
            Log.Message("#Outlook Created: " + oItem.Subject);
            item.UpdateEntryID(oItem.EntryID, oItem.UpdateKey);
        }

        /// <summary>
        /// Same choice as the missing-reference case in DorveroItems, but a No creates the Outlook
        /// item without Override, so items lacking permission are only logged.
        /// </summary>
        private void OutlookItemNotFound(DorveroItem item)
        {
            var Switch = DialogResult.Yes;
            if (!ConfigLogic.UserConfig.OutlookAutoUpdate && !ConfigLogic.ProfileConfig.SlaveStatus)
            {
                var dialog = new Dialog(item);
                Switch = dialog.ShowDialog();
            }
            if (ConfigLogic.ProfileConfig.SlaveStatus)
                Switch = DialogResult.No;
            switch (Switch)
            {
                case DialogResult.Yes:
                    item.Close();
                    break;
                case DialogResult.No:
                    CreateOutlookItem(item);
                    break;
            }
        }

        /// <summary>
        /// A category is valid only if a document type's Description equals the name exactly and
        /// that type is active; a missing type or any exception gives false.
        /// </summary>
        public bool VaildCategory(string categoryName)
        {
            try
            {
                DocumentType documentType = SessionLogic.Prioritys.Aktiv.DocumentTypes.Find((DocumentType x) => x.Description == categoryName);
                if (documentType == null)
                    return false;
                return documentType.Aktiv;
            }
            catch (System.Exception ex)
            {
                Log.Message("VaildCategory '"+ categoryName + "', "+ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Pushes every document type's description, color code and active flag to the Outlook
        /// categories.
        /// </summary>
        public void UpdateOutlookCategory()
        {
            foreach (DocumentType documentType in SessionLogic.Prioritys.Aktiv.DocumentTypes)
            {
                LogicOutlook.UpdateCategory(documentType.Description, documentType.ColorCode, documentType.Aktiv);
            }
        }

        /// <summary>
        /// ServerDiffInSec is the rounded server-minus-client seconds plus the rounded gap between
        /// two consecutive local clock reads. With the server at 10:00:05 and the client at
        /// 10:00:00, it is 5.
        /// </summary>
        private void GetServerTimeDifference()
        {
            DateTime sDay = mivaTra.GetServerTimeStamp();
            DateTime start = DateTime.Now;
            DateTime end = DateTime.Now;
            Log.Message("#ServerDateTime : " + sDay.ToString());
            Log.Message("#ClientDateTime : " + end.ToString());
            TimeSpan ts1 = end.Subtract((DateTime)start);
            TimeSpan ts2 = sDay.Subtract((DateTime)end);
            ConfigLogic.ServerDiffInSec = Convert.ToInt32(Math.Round(ts2.TotalSeconds) + Math.Round(ts1.TotalSeconds));
            Log.Message("#ServerTimeDifference : " + ConfigLogic.ServerDiffInSec.ToString());
        }

        private void CalanderSpan()
        {
            // Assigns the active priority's parameter first, because the login branch never
            // rebuilt mivaTra with it before this call.
            mivaTra.Parameter = SessionLogic.Prioritys.Aktiv.Parameter;
            LogicDorveroParameter calanderTimeSpan = mivaTra.GetCalanderTimeSpan();
            // When the first field is non-empty it is read as a day count, defaulting to 0. Only
            // counts above 30 move StartDate, to now minus CalculatDaysBefore of that count plus
            // one day. Otherwise StartDate keeps its earlier value.
            if (calanderTimeSpan.AktivUnit.Fields[0].Value.Length > 0  )
            {
                ConfigLogic.OutlookConfig.OutlookDaysBefore = Functions.GetIntValue(calanderTimeSpan.AktivUnit.Fields[0].Value, 0);
                if (ConfigLogic.OutlookConfig.OutlookDaysBefore > 30)          
                    LogicOutlook.StartDate = DateTime.Now.AddDays(ConfigLogic.CalculatDaysBefore(ConfigLogic.OutlookConfig.OutlookDaysBefore) * -1).AddDays(1);
            }
            // The days-after value is always set to 720, whatever the server returned.
            ConfigLogic.OutlookConfig.OutlookDaysAfter = 720;
            Log.Message(string.Format("#CalanderSpan before: {0} After: {1}", ConfigLogic.OutlookConfig.OutlookDaysBefore, ConfigLogic.OutlookConfig.OutlookDaysAfter));
        }

        private LogicDorveroParameter DorveroLogin()
        {
            LogicDorveroParameter DorveroParameter = mivaTra.InitLogin();
            // Only form number 964 is accepted; any other form makes the login return null.
            if (DorveroParameter.AktivUnit.Form.Number != 964)
            {
                return null;
            }
            DorveroParameter.AktivUnit.Fields.UpdateField(17, 24, ConfigLogic.UserConfig.DorveroCompary);
            // The stored profile password is decrypted just before it is written into the form.
            DorveroParameter.AktivUnit.Fields.UpdateField(18, 24, Cryption.Decrypt(ConfigLogic.ProfileConfig.DorveroPassword));
            DorveroParameter.AktivUnit.Fields.UpdateField(19, 24, ConfigLogic.ProfileConfig.DorveroUsername);
            // The key account is kept on mivaTra so that CreatePriority can store it with the
            // session.
            mivaTra.KeyAccount = DorveroParameter.KeyAccount;
            return mivaTra.Submit(DorveroParameter, SumbitType.Update, "TForm2", false, null);
        }
    }
}
