/*
 * Hosts the add-in's ribbon callbacks. Outlook calls GetCustomUI once for each ribbon type; that
 * runs StartScript to load settings, then returns the matching embedded ribbon XML. Outlook later
 * calls the label, tip, image and enabled getters for each control id. Every button handler first
 * calls VaildSettings, which either reloads settings (while SelectIniFile is set) or throws when
 * required configuration is absent, and then passes the selected or open MailItem to the shared
 * LogicOutlook object for filing, sending or handing over. StartScript copies configuration into
 * LogicOutlook and arms two timers: a start timer that may run one sync after load, and a
 * repeating sync timer. Sync runs use ConfigLogic.ThreadRuning as a busy flag that also picks the
 * sync button image, so each change of it is followed by ribbon.Invalidate to make Outlook query
 * the getters again.
 */
using System;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using System.Windows.Forms;
using Dorvero.Core.Communication;
using Dorvero.Core.Communication.Library;
using Dorvero.Core.Config;
using Dorvero.Core.Config.Settings;
using Dorvero.Core.Constants;
using Dorvero.Core.Constants.Library;
using Dorvero.Core.Debugging;
using Dorvero.Core.MivaTra;
using Dorvero.Core.MivaTra.Library;
using Dorvero.Core.MivaTra.DorveroParameter;
using Dorvero.Core.Session;
using Dorvero.Office.Extension.Outlook;
using Dorvero.Office.Extension.Outlook.Library;
using Dorvero.Outlook.Synkronisering;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.Outlook;
using Framework;
using OutlookAddins.Properties;
using Exception = System.Exception;
using Folder = Dorvero.Core.Constants.Folder;
using Outlook = Microsoft.Office.Interop.Outlook;

namespace OutlookAddins
{
    /// <summary>
    /// Must be COM-visible because Office calls GetCustomUI and every callback named in the ribbon
    /// XML through COM. Those public method names and signatures must stay in step with the XML
    /// resources.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(true)]
    public class MERibbonTab : IRibbonExtensibility
    {
        #region Globals___
        /// <summary>
        /// Ribbon handle whose Invalidate makes Outlook call the label, image and enabled callbacks
        /// again. StartScript checks it for null because it runs from GetCustomUI, which Office
        /// calls before any ribbon has loaded.
        /// </summary>
        private IRibbonUI ribbon;
        private readonly object syncRunLock = new object();
        /// <summary>
        /// Shared configuration. Its UserTextLabels, Toolbars, profile settings and the
        /// ThreadRuning flag drive every callback below.
        /// </summary>
        private LogicConfig ConfigLogic { get;} = LogicConfig.GetInstance();
        private Log Log { get; set; } = Log.GetInstance("OutlookAddins.ini");
        /// <summary>
        /// Holds the open About window so that a second click closes it before showing a new one.
        /// </summary>
        private AboutAddin aboutAddin;
        /// <summary>
        /// Holds the open FindEmployee window; the "other" handlers keep at most one open by
        /// closing the previous one first.
        /// </summary>
        private FindEmployee findEmployees;
        /// <summary>
        /// Set once the start timer has been enabled, so later StartScript runs (for example
        /// through VaildSettings) do not start it again.
        /// </summary>
        private bool AutoStarted { get; set; }
        /// <summary>
        /// Session store. Its Prioritys list holds the login entry that attachment filing uses.
        /// </summary>
        private LogicSession SessionLogic { get;} = LogicSession.GetInstance();

        private CommunicationLogic DorveroSocket { get;} = CommunicationLogic.GetInstance();

        /// <summary>
        /// Backing field for the lazily created sync timer.
        /// </summary>
        private System.Timers.Timer autoSynkroniseringTimer;
        /// <summary>
        /// Created on first access, disabled, with a placeholder interval of ten minutes.
        /// InitAutoSynkronisering sets the real interval and enables it. Without a
        /// SynchronizingObject, Elapsed runs on a thread-pool thread rather than the UI thread.
        /// </summary>
        private System.Timers.Timer AutoSynkroniseringTimer 
        {
            get
            {
                if (autoSynkroniseringTimer == null)
                {
                    autoSynkroniseringTimer = new System.Timers.Timer()
                    {
                        Enabled = false,
                        Interval = 10 * 60 * 1000
                    };
                    autoSynkroniseringTimer.Elapsed += AutoSynkroniseringTimer_ElapsedAsync;
                }
                return autoSynkroniseringTimer;
            }
        }

        /// <summary>
        /// Replaced by InitOnStartFunction on every StartScript run and enabled only by
        /// SetRunAtStartUp. It must exist before SetRunAtStartUp runs.
        /// </summary>
        private System.Timers.Timer OnStartFunctionTimer { get; set; }


        /// <summary>
        /// Starts true. While it is true, VaildSettings reruns StartScript (which may prompt for
        /// the ini file) and throws IniSettingException. Every handler answers that by returning,
        /// so the clicked action is not performed on that click. StartScript clears the flag when
        /// loading gets past its file loop, and sets it again when reading or choosing the file
        /// fails.
        /// </summary>
        private bool SelectIniFile { get; set; } = true;

        #endregion
        #region private---->
        #endregion
        #region _Properties

        /// <summary>
        /// Shared extension object that does the actual filing and sending. It is read through the
        /// LogicOutlook property.
        /// </summary>
        public LogicOutlookExtension _logicOutlook;
        #endregion
        #region Properties
        public LogicOutlookExtension LogicOutlook
        {
            get { return _logicOutlook; }
        }

        public SettingsPost SettingsPost { get; set; }
        #endregion


        /// <summary>
        /// Picks up the shared extension instance; StartScript later fills its Outlook application
        /// and settings.
        /// </summary>
        public MERibbonTab()
        {
            _logicOutlook = LogicOutlookExtension.GetInstance();           
        }

        #region _Ribbon
        /// <summary>
        /// The ribbon XML's onLoad callback: keeps the ribbon handle that Invalidate is called on.
        /// With the first ribbon loaded it also subscribes the send hook and, for each appointment
        /// opened in a window, the write hook.
        /// </summary>
        public void Ribbon_Load(IRibbonUI ribbonUI)
        {
            if (this.ribbon == null)
            {
                Globals.MEManagementEnterpriseAddIn.Application.ItemSend += Application_ItemSend;
                Globals.MEManagementEnterpriseAddIn.Application.Inspectors.NewInspector += Inspectors_NewInspector;
            }
            this.ribbon = ribbonUI;
        }

        private void Inspectors_NewInspector(Inspector inspector)
        {
            AppointmentItem ai = inspector.CurrentItem as AppointmentItem;
            if (ai != null)
            {
                ai.Write += Aitem_Write;
            }
        }

        /// <summary>
        /// Enables the start timer at most once per ribbon instance. InitOnStartFunction must have
        /// created the timer first, which StartScript does just before calling this.
        /// </summary>
        public void SetRunAtStartUp()
        {
            Folder.GetDirectory("%PROGRAMFILES%");

            if (AutoStarted == true)
            {
                return;
            }


            OnStartFunctionTimer.Enabled = true;
            AutoStarted = true;
        }
        #endregion

        #region _ImageSuper
        /// <summary>
        /// The Read-pane ids return the same text as their Explorer counterparts. AboutMEToolbar
        /// and any unknown id fall through to an empty screentip.
        /// </summary>
        public string Screentip_Get(IRibbonControl control)
        {
            switch (control.Id)
            {
                case "buttonExport":
                case "ReadPost_buttonExport":
                    return this.ConfigLogic.UserTextLabels.ScreentipbuttonExport;

                case "button_sync":
                    return this.ConfigLogic.UserTextLabels.Screentipbutton_sync;

                case "AboutMEToolbar":
                   
                    break;
                case "buttonSave":
                case "ReadPost_buttonSave":
                    return this.ConfigLogic.UserTextLabels.ScreentipbuttonSave;

                case "buttonOther":
                case "ReadPost_buttonOther":
                    return this.ConfigLogic.UserTextLabels.ScreentipbuttonOther;

                case "button_sendgem":
                    return this.ConfigLogic.UserTextLabels.Screentipbutton_sendgem;

                case "button_sendogopf":
                    return this.ConfigLogic.UserTextLabels.Screentipbutton_sendogopf;

            }
            return string.Empty;
        }


        /// <summary>
        /// Same id mapping as Screentip_Get, but returns the longer supertip text from the same
        /// label file.
        /// </summary>
        public string Supertip_Get(IRibbonControl control)
        {
            switch (control.Id)
            {
                case "buttonExport":
                case "ReadPost_buttonExport":
                    return this.ConfigLogic.UserTextLabels.SupertipbuttonExport;

                case "button_sync":
                    return this.ConfigLogic.UserTextLabels.Supertipbutton_sync;

                case "AboutMEToolbar":
                    
                    break;
                case "buttonSave":
                case "ReadPost_buttonSave":
                    return this.ConfigLogic.UserTextLabels.SupertipbuttonSave;

                case "buttonOther":
                case "ReadPost_buttonOther":
                    return this.ConfigLogic.UserTextLabels.SupertipbuttonOther;

                case "button_sendgem":
                    return this.ConfigLogic.UserTextLabels.Supertipbutton_sendgem;

                case "button_sendogopf":
                    return this.ConfigLogic.UserTextLabels.Supertipbutton_sendogopf;
            }
            return string.Empty;
        }


        /// <summary>
        /// Unlike the tip getters, AboutMEToolbar has a label here. Unknown ids get an empty label.
        /// </summary>
        public string Label_Get(IRibbonControl control)
        {
            switch (control.Id)
            {
                case "buttonExport":
                case "ReadPost_buttonExport":
                    return this.ConfigLogic.UserTextLabels.LabelbuttonExport;

                case "button_sync":
                    return this.ConfigLogic.UserTextLabels.Labelbutton_sync;

                case "AboutMEToolbar":
                    return this.ConfigLogic.UserTextLabels.LabelAboutMEToolbar;

                case "buttonSave":
                case "ReadPost_buttonSave":
                    return this.ConfigLogic.UserTextLabels.LabelbuttonSave;

                case "buttonOther":
                case "ReadPost_buttonOther":
                    return this.ConfigLogic.UserTextLabels.LabelbuttonOther;

                case "button_sendgem":
                    return this.ConfigLogic.UserTextLabels.Labelbutton_sendgem;

                case "button_sendogopf":
                    return this.ConfigLogic.UserTextLabels.Labelbutton_sendogopf;
            }
            return string.Empty;
        }

        /// <summary>
        /// Each button is enabled by a feature key in Toolbars, and Read-pane variants share the
        /// key of their Explorer button. Ids not listed, such as AboutMEToolbar, are always
        /// enabled.
        /// </summary>
        public bool AktivButton(IRibbonControl control)
        {
            switch (control.Id)
            {
                case "buttonExport":
                case "ReadPost_buttonExport":
                    return this.ConfigLogic.Toolbars.IsEnabled("ExportMail");

                case "buttonSave":
                case "ReadPost_buttonSave":
                    return this.ConfigLogic.Toolbars.IsEnabled("SaveByAtta");

                case "buttonOther":
                case "ReadPost_buttonOther":
                    return this.ConfigLogic.Toolbars.IsEnabled("ExportMailAktiv");

                case "button_sendgem":
                    return this.ConfigLogic.Toolbars.IsEnabled("SendSave");

                case "button_sendogopf":
                    return this.ConfigLogic.Toolbars.IsEnabled("SendSaveAktiv");

                case "button_sync":
                    return this.ConfigLogic.Toolbars.IsEnabled("Synk");
            }
            return true;
        }
        /// <summary>
        /// Enables each ribbon group (mail list, read, calendar, compose) by its own Toolbars key;
        /// unknown group ids stay enabled.
        /// </summary>
        public bool AkrivGroup(IRibbonControl control)
        {
            switch (control.Id)
            {
                case "ManagementEnterprise_post":
                    return this.ConfigLogic.Toolbars.IsEnabled("TabMail");

                case "ManagementEnterprise_ReadPost":
                    return this.ConfigLogic.Toolbars.IsEnabled("TabReadMessage");

                case "ManagementEnterprise_Kalender":
                    return this.ConfigLogic.Toolbars.IsEnabled("TabCalendar");

                case "ManagementEnterprise_SendPost":
                    return this.ConfigLogic.Toolbars.IsEnabled("TabNewMailMessage");
            }
            return true;
        }
        /// <summary>
        /// Maps control ids to embedded bitmaps; unknown ids get the info icon.
        /// </summary>
        public Bitmap ImageSuper_GetImage(IRibbonControl control)
        {
            switch (control.Id)
            {
                case "buttonExport":
                case "ReadPost_buttonExport":
                    return OutlookAddins.Properties.Resources.export;

                case "buttonSave":
                case "ReadPost_buttonSave":
                    return OutlookAddins.Properties.Resources.save;

                case "button_sync":
                    // The sync image follows the busy flag. It only changes on screen after
                    // ribbon.Invalidate, which is why the sync paths call Invalidate after each
                    // change of ThreadRuning.
                    if (ConfigLogic.ThreadRuning)
                        return OutlookAddins.Properties.Resources.sync2;
                    else
                        return OutlookAddins.Properties.Resources.sync;

                case "AboutMEToolbar":
                    return OutlookAddins.Properties.Resources.info;
                case "buttonOther":
                case "ReadPost_buttonOther":
                    return OutlookAddins.Properties.Resources.mail_forward;

                case "button_sendgem":
                    return OutlookAddins.Properties.Resources.send_email;

                case "button_sendogopf":
                    return OutlookAddins.Properties.Resources.send_email_group_letter;

                case "button_LastMod":
                    return OutlookAddins.Properties.Resources.info;
            }
            return OutlookAddins.Properties.Resources.info;
        }
        #endregion

        #region _yxport eventFunction
        /// <summary>
        /// Explorer variant. It files every MailItem in the current selection one at a time,
        /// awaiting each before the next. Non-mail items such as meeting requests fail the cast and
        /// are skipped. The first argument, 2, is passed through to ExportMailItem unchanged.
        /// </summary>
        public async void OnExportMailButtonExploder(IRibbonControl control)
        {
            if (control == null)
            {
                throw new ArgumentNullException("control");
            }
            Log.Message("ExportItems_Click - Start");
            try
            {
                // Shared guard used by every handler. Missing configuration opens the settings
                // window. An IniSettingException returns quietly because VaildSettings has already
                // rerun StartScript, which does its own prompting.
                VaildSettings();
            }
            catch (MissingSettingException settingEx)
            {
                Log.Message(settingEx.Message);
                this.ShowSettingsWindow();
                return;
            }
            catch (IniSettingException ex)
            {
                return;
            }

            // Uses the main window's selection, not an open item; that is the difference from
            // OnExportMailButton.
            Outlook.Explorer explorer = this.LogicOutlook.OutlookApp.ActiveExplorer();
            foreach (object o in explorer.Selection)
            {

                Outlook.MailItem ml = o as Outlook.MailItem;
                if (ml != null)
                {
                    await LogicOutlook.ExportMailItem(2, ml);                    
                }
            }
        }


        /// <summary>
        /// Inspector variant: files the single item shown in the open mail window. It goes through
        /// the same validation as the Explorer variant.
        /// </summary>
        public async void OnExportMailButton(IRibbonControl control)
        {

            Log.Message("OnExportButton_Click");
            try
            {
                VaildSettings();
            }
            catch (MissingSettingException mse)
            {
                Log.Message(mse.Message);
                ShowSettingsWindow();
                return;
            }
            catch (IniSettingException ex)
            {
                return;
            }

            // For the Read and Compose ribbons, Context is the Inspector that holds the button, so
            // CurrentItem is that window's item.
            object aitem = (control.Context as Outlook.Inspector).CurrentItem;
            Outlook.MailItem mailItem = aitem as Outlook.MailItem;


            if (mailItem != null)
            {
                await this.LogicOutlook.ExportMailItem(2, mailItem);
            }


        }




        #endregion
        #region _Senden---->

        /// <summary>
        /// Files and sends the composed mail in one step. BlockDefaultSend is raised around the
        /// call so that Application_ItemSend lets this send through without its confirmation
        /// prompt. It is lowered again after the await.
        /// </summary>
        public async void OnSendgemButton(IRibbonControl control)
        {
            if (Globals.MEManagementEnterpriseAddIn != null)
            {
                Log.Message("OnSendgemButton [Start]");
                try
                {
                    this.VaildSettings();
                }
                catch (MissingSettingException ex)
                {
                    Log.Message(ex.Message);
                    ShowSettingsWindow();
                    return;
                }
                catch (IniSettingException ex)
                {
                    return;
                }

                LogicOutlook.BlockDefaultSend = true;
                try
                {
                    object aitem = (control.Context as Outlook.Inspector).CurrentItem;
                    Outlook.MailItem mailItem = aitem as Outlook.MailItem;

                    if (mailItem != null)
                    {
                        await LogicOutlook.ExportAndSendMailItem(2, mailItem);
                    }
                }
                finally
                {
                    LogicOutlook.BlockDefaultSend = false;
                }
            }
        }

        /// <summary>
        /// Only one About window is kept: any earlier one is closed and dropped before a fresh one
        /// is shown.
        /// </summary>
        public void OnVersionButton(IRibbonControl control)
        {
            if (aboutAddin != null)
            {
                aboutAddin.Close();
                aboutAddin = null;
            }
            aboutAddin = new AboutAddin();
            aboutAddin.Show();
        }
        #endregion
        #region _SendOGOpf---->

        /// <summary>
        /// Same flow as OnSendgemButton, but passes 6 instead of 2 to ExportAndSendMailItem.
        /// </summary>
        public async void OnSendogopfButton(IRibbonControl control)
        {
            if (Globals.MEManagementEnterpriseAddIn != null)
            {
                Log.Message("OnSendogopfButton [Start]");
                try
                {
                    VaildSettings();
                }
                catch (MissingSettingException ex)
                {
                    Log.Message(ex.Message);
                    ShowSettingsWindow();
                    return;
                }
                catch (IniSettingException ex)
                {
                    return;
                }

                LogicOutlook.BlockDefaultSend = true;
                try
                {
                    object aitem = (control.Context as Outlook.Inspector).CurrentItem;
                    Outlook.MailItem mailItem = aitem as Outlook.MailItem;

                    if (mailItem != null)
                    {
                        await LogicOutlook.ExportAndSendMailItem(6, mailItem);
                    }
                }
                finally
                {
                    LogicOutlook.BlockDefaultSend = false;
                }
            }
        }
        /// <summary>
        /// Runs GetLastModTimes synchronously on the UI thread without VaildSettings. Only
        /// CommunicationException is caught and shown to the user.
        /// </summary>
        public void OnLastModButton(IRibbonControl control)
        {
            if (Globals.MEManagementEnterpriseAddIn != null)
            {
                Log.Message(DateTime.Now.ToLongTimeString() + " OnLastModButton");
                LogicSynkronisering Dorvero = new LogicSynkronisering();
                try
                {
                    Dorvero.GetLastModTimes();
                }
                catch (CommunicationException cex)
                {
                    MessageBox.Show(cex.Message, "ME Management Enterprise", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }

            }
        }

        #endregion


        #region _Sync----

        /// <summary>
        /// Returns a Task rather than void so that OnStartFunction and AutoSynkronisering can await
        /// it with a null control. A null control marks those automatic runs.
        /// </summary>
        public async Task OnsynkroniseringButton(IRibbonControl control)
        {
            if (Globals.MEManagementEnterpriseAddIn != null)
            {
                Log.Message(DateTime.Now.ToLongTimeString() + " OnsynkroniseringButton");
                try
                {
                    this.VaildSettings();
                }
                catch (MissingSettingException esm)
                {
                    Log.Message(esm.Message);
                    // Automatic runs (control null) must not pop up the settings window; they only
                    // log the missing setting.
                    if (control != null)
                    {
                        this.ShowSettingsWindow();
                    }
                    return;
                }
                catch (IniSettingException ex)
                {
                    return;
                }

                // A click while a sync is running acts as a stop request. Answering Yes clears the
                // busy flag and redraws the button. Either way the method returns without starting
                // a new run.
                bool syncBusy;
                lock (syncRunLock)
                {
                    syncBusy = ConfigLogic.ThreadRuning;
                    if (!syncBusy)
                    {
                        ConfigLogic.ThreadRuning = true;
                    }
                }
                if (syncBusy)
                {
                    if (MessageBox.Show(
                        ConfigLogic.UserTextLabels.OnsynkroniseringButtonMessage,
                        ConfigLogic.UserTextLabels.OnsynkroniseringButtonTitle,
                        MessageBoxButtons.YesNo,
                        MessageBoxIcon.Question) == DialogResult.Yes)
                    {
                        ConfigLogic.ThreadRuning = false;
                        ribbon.Invalidate();
                    }
                    return;
                }

                // Stops the repeating timer during a manual run so that no tick starts a second
                // run. It is restarted below only when an interval is configured.
                if (AutoSynkroniseringTimer != null)
                {
                    if (ConfigLogic.ProfileConfig. SyncInterval > 0)
                    {
                        AutoSynkroniseringTimer.Stop();
                    }
                }

                // The flag is set before Invalidate so the button switches to the busy image while
                // Synkronisering runs.
                ConfigLogic.ThreadRuning = true;

                ribbon.Invalidate();

                LogicSynkronisering dorvero = new LogicSynkronisering();
                try
                {
                    await dorvero.Synkronisering();
                }
                catch (CommunicationException cex)
                {
                    MessageBox.Show(cex.Message, "ME Management Enterprise", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }

                // Redraws again so the image reflects whatever ThreadRuning holds after the run.
                ribbon.Invalidate();

                if (AutoSynkroniseringTimer != null)
                {
                    if (ConfigLogic.ProfileConfig.SyncInterval > 0)
                    {
                        AutoSynkroniseringTimer.Start();
                    }
                }

            }

        }














        #endregion
        #region   _SavebyButton

        /// <summary>
        /// Attachment types are loaded (or confirmed loaded) before filing, because
        /// ExportAttachmentMailItem picks its path by whether any types exist.
        /// </summary>
        public async void OnSaveAttachmentButton(IRibbonControl control)
        {

            try
            {
                VaildSettings();
            }
            catch (MissingSettingException settingEx)
            {
                Log.Message(settingEx.Message);
                ShowSettingsWindow();
                return;
            }
            catch (IniSettingException ex)
            {
                return;
            }

            object aitem = (control.Context as Outlook.Inspector).CurrentItem;
            Outlook.MailItem mailItem = aitem as Outlook.MailItem;

            if (mailItem != null)
            {
                await GetAttachmentsTypes();
                await ExportAttachmentMailItem(mailItem);
            }

        }

        /// <summary>
        /// Explorer variant. Attachment types are fetched once before the loop, not once per mail;
        /// each selected MailItem is then filed in turn.
        /// </summary>
        public async void OnSaveAttachmentExploder(IRibbonControl control)
        {
            Explorer explorer;
            try
            {
                this.VaildSettings();
            }
            catch (MissingSettingException missingSettingException)
            {
                this.Log.Message(missingSettingException.Message);
                this.ShowSettingsWindow();
                return;
            }
            catch (IniSettingException ex)
            {
                return;
            }

            explorer = this.LogicOutlook.OutlookApp.ActiveExplorer();
            Outlook.Selection selection = explorer.Selection;
            await this.GetAttachmentsTypes();
            foreach (var item in selection)
            {
                MailItem mailItem = item as MailItem;
                if (mailItem != null)
                {
                    await this.ExportAttachmentMailItem(mailItem);
                }
            }
        }

        /// <summary>
        /// Selects the session entry by the same fixed GUID that GetAttachmentsTypes registers.
        /// When the mail has no attachments, no entry is active, or no attachment types were
        /// loaded, the whole mail is filed with ExportMailItem(2, …). Otherwise the
        /// attachment-aware export is used. Example: a mail with 0 attachments always takes the
        /// plain path.
        /// </summary>
        private async Task<bool> ExportAttachmentMailItem(MailItem mailItem)
        {
            this.SessionLogic.Prioritys.SetAktivByGuid("244d8f85-bf6b-48cd-9491-a056fc98dcd0");
            bool result = false;
            if (mailItem.Attachments.Count == 0 || this.SessionLogic.Prioritys.Aktiv == null || this.SessionLogic.Prioritys.Aktiv.AttachmentsType.Count == 0)
            {
                result = await LogicOutlook.ExportMailItem(2, mailItem);
                return result;
            }

            result = await LogicOutlook.ExportAttachmentMailItem(mailItem);
            return result;
        }


        #endregion

        /// <summary>
        /// Opens the FindEmployee window for the mail open in this Inspector so it can be handed to
        /// a colleague. Any earlier FindEmployee window is closed first.
        /// </summary>
        public void OnOtherButton(IRibbonControl control)
        {
            Log.Message("OnOtherButton");
            
            try
            {
                VaildSettings();
            }
            catch (MissingSettingException missingSettingException)
            {
                Log.Message(missingSettingException.Message);
                ShowSettingsWindow();
                return;
            }
            catch (IniSettingException ex)
            {
                return;
            }

            object aitem = (control.Context as Outlook.Inspector).CurrentItem;
            Outlook.MailItem mailItem = aitem as Outlook.MailItem;

            if (mailItem != null)
            {
                Log.Message("OnOtherButton (Find Empl)");
               
                if (this.findEmployees != null)
                {
                    this.findEmployees.Close();
                    this.findEmployees = null;
                }
                this.findEmployees = new FindEmployee(this.LogicOutlook, mailItem);
                this.findEmployees.Show();
                this.findEmployees.BringToFront();
            }



        }




        /// <summary>
        /// Runs the same window logic for each selected mail. Because each pass closes the previous
        /// window, only the window for the last MailItem in the selection stays open. Example: with
        /// three mails selected, two windows open and close, and the third remains.
        /// </summary>
        public void OnOtherButtonExploder(IRibbonControl control)
        {
            Log.Message("OnOtherButtonExploder");

            try
            {
                VaildSettings();
            }
            catch (MissingSettingException settingEx)
            {
                Log.Message(settingEx.Message);
                ShowSettingsWindow();
                return;
            }
            catch (IniSettingException ex)
            {
                return;
            }
            Outlook.Explorer explorer = this.LogicOutlook.OutlookApp.ActiveExplorer();

            foreach (object o in explorer.Selection)
            {
                Outlook.MailItem ml = o as Outlook.MailItem;
                if (ml != null)
                {
                    Log.Message("OnOtherButtonExploder Find Empl");

                    if (this.findEmployees != null)
                    {
                        this.findEmployees.Close();
                        this.findEmployees = null;
                    }
                    this.findEmployees = new FindEmployee(this.LogicOutlook, ml);
                    this.findEmployees.Show();
                    this.findEmployees.BringToFront();
                }
            }

        }



        #region _ViewMarkUp    PlaceToolbar menu

        /// <summary>
        /// The finally block always opens the settings window. On missing settings the catch opens
        /// it first and finally replaces it, because ShowSettingsWindow closes an existing
        /// instance. On IniSettingException the return still runs finally, so the window opens in
        /// every case.
        /// </summary>
        public void MESettingsButton(IRibbonControl control)
        {
            Log.Message("MESettingsButton");
            try
            {
                VaildSettings();
            }
            catch (MissingSettingException missingSettingException)
            {
                Log.Message(missingSettingException.Message);
                this.ShowSettingsWindow();
                return;
            }
            catch (IniSettingException ex)
            {
                return;
            }
            finally
            {
                this.ShowSettingsWindow();                
            }
        }

        #endregion

        /// <summary>
        /// Forwards extension debug text to the add-in log. StartScript subscribes it to
        /// LogicOutlook.DebugMessage.
        /// </summary>
        private void LogicOutlook_DebugMessage(object sender, OutlookExtensionDebugMessageEventArgs e)
        {
            this.Log.Message(e.Message);
        }

        /// <summary>
        /// Ensures that a logged-in session entry with the fixed GUID exists, then loads its
        /// attachment types once in the background. Each new type is mirrored into
        /// LogicOutlook.AttachmentTypes by AttachmentsType_AttachmentsTypeAdded.
        /// </summary>
        private async Task GetAttachmentsTypes()
        {
            try
            {
                VaildSettings();
            }
            catch (MissingSettingException missingSettingException)
            {
                Log.Message(missingSettingException.Message);
                ShowSettingsWindow();
                return;
            }
            catch (IniSettingException ex)
            {
                return;
            }

            // Points the shared connection at the configured host before any login or fetch.
            this.DorveroSocket.ChangeServer(this.ConfigLogic.OutlookConfig.HostServer, false);
            this.SessionLogic.Prioritys.SetAktivByGuid("244d8f85-bf6b-48cd-9491-a056fc98dcd0");
            // SetAktivByGuid alone may leave Aktiv null or on another entry. A new login is done
            // only in that case.
            if (this.SessionLogic.Prioritys.Aktiv == null || this.SessionLogic.Prioritys.Aktiv.GuidString != "244d8f85-bf6b-48cd-9491-a056fc98dcd0")
            {
                LogicMivaTra logicMDIForm = new LogicMivaTra();
                LogicDorveroParameter parameter = logicMDIForm.InitLogin();
                // Continues only when the login step returns form number 964; any other form ends
                // here without creating a session entry.
                if (parameter.AktivUnit.Form.Number != 964)
                {
                    return;
                }
                // Fills the login form with company, decrypted password and username at the field
                // positions the form uses, then submits it.
                parameter.AktivUnit.Fields.UpdateField(17, 24, this.ConfigLogic.UserConfig.DorveroCompary);
                parameter.AktivUnit.Fields.UpdateField(18, 24, Cryption.Decrypt(this.ConfigLogic.ProfileConfig.DorveroPassword));
                parameter.AktivUnit.Fields.UpdateField(19, 24, this.ConfigLogic.ProfileConfig.DorveroUsername);
                logicMDIForm.Parameter = logicMDIForm.Submit(parameter, SumbitType.Update);
                // A null result or an error reply (the login form again) means the login failed;
                // the connection is closed and no entry is registered.
                if (logicMDIForm.Parameter == null || logicMDIForm.Parameter.HasError)
                {
                    this.Log.Message("GetAttachmentsTypes Fail DorveroLogin");
                    this.DorveroSocket.Close();
                    return;
                }
                // Registers the new login under the fixed GUID so that later calls find it through
                // SetAktivByGuid and skip logging in again.
                this.SessionLogic.CreatePriority(this.ConfigLogic.OutlookConfig.HostServer, logicMDIForm.Parameter, logicMDIForm.Parameter.KeyAccount, "244d8f85-bf6b-48cd-9491-a056fc98dcd0");
            }
            // Types already loaded for this entry are kept; they are fetched only while the list
            // is empty.
            if (this.SessionLogic.Prioritys.Aktiv.AttachmentsType.Count > 0)
            {
                return;
            }
            // The handler is attached before the fetch starts so that every type that arrives is
            // copied.
            this.SessionLogic.Prioritys.Aktiv.AttachmentsType.AttachmentsTypeAdded += new EventHandler<AttachmentsTypeEventArgs>(this.AttachmentsType_AttachmentsTypeAdded);
            // Runs the fetch on the thread pool so the UI thread stays responsive. The
            // added-handler therefore also runs on that thread.
            await Task.Run(() => this.SessionLogic.Prioritys.Aktiv.AttachmentsType.GetAttachmentTypes());
        }

        /// <summary>
        /// Converts each type received from the session into the extension's AttachmentType,
        /// keeping only Id and Kode1.
        /// </summary>
        private void AttachmentsType_AttachmentsTypeAdded(object sender, AttachmentsTypeEventArgs e)
        {

            LogicOutlook.AttachmentTypes.Add(new AttachmentType(e.AttachmentsType.Id, e.AttachmentsType.Kode1));
        }

        /// <summary>
        /// Throws on the first missing item, in a fixed order. The config objects are checked
        /// before any of their properties are read, so reordering the checks could turn a clear
        /// message into a NullReferenceException. The password counts as missing when its decrypted
        /// value is empty.
        /// </summary>
        private void VaildSettings()
        {
            if (this.SelectIniFile)
            {
                this.StartScript(true);
                throw new IniSettingException("Ini Not found");
            }
            Log.Message("#VaildSettings");
            if (this.ConfigLogic.OutlookConfig == null)
            {
                throw new MissingSettingException("OutlookConfig is null");
            }
            if (this.ConfigLogic.UserConfig == null)
            {
                throw new MissingSettingException("UserConfig is null");
            }
            if (this.ConfigLogic.ProfileConfig == null)
            {
                throw new MissingSettingException("ProfileConfig is null");
            }
            if (string.IsNullOrEmpty(this.ConfigLogic.OutlookConfig.DorveroServerName))
            {
                throw new MissingSettingException("Dorvero Server host is missing");
            }
            if (string.IsNullOrEmpty(this.ConfigLogic.UserConfig.DorveroCompary))
            {
                throw new MissingSettingException("Compary is missing");
            }
            if (string.IsNullOrEmpty(Cryption.Decrypt(this.ConfigLogic.ProfileConfig.DorveroPassword)))
            {
                throw new MissingSettingException("Password is missing");
            }
        }

        /// <summary>
        /// Entry used by GetCustomUI; reRun only changes the log line.
        /// </summary>
        private void StartScript()
        {
            this.StartScript(false);
        }

        /// <summary>
        /// Loads the settings, prompting the user until it succeeds or the user gives up. After
        /// that it copies configuration into LogicOutlook and sets up the timers. Early returns
        /// leave SelectIniFile true (or unchanged), so the next button click retries through
        /// VaildSettings.
        /// </summary>
        private void StartScript(bool reRun)
        {
            Log.Reset();

            // Before the add-in object exists there is no Application to bind, so nothing is
            // loaded and SelectIniFile keeps its value.
            if (Globals.MEManagementEnterpriseAddIn == null) { this.Log.Message("#StartScriptAsync Globals.MEManagementEnterpriseAddIn is NULL"); return; }

            LogicOutlook.OutlookApp = Globals.MEManagementEnterpriseAddIn.Application;

            // Loads base settings for the UI culture name, such as "en-US"; the same name selects
            // the label file later.
            this.ConfigLogic.LoadSettings(Thread.CurrentThread.CurrentCulture.Name);
            Log.Message("#StartScript " + reRun);
            // LoadSettingsFile returns 0 on success, 1 when the local ini file is missing and 2
            // when the shared ini file it points to is missing or unreadable. Code 0 leaves the
            // switch and breaks out of the loop; 1 and 2 may loop back with continue.
            while (true)
            {
                int loadSettingsResult = 0;
                try
                {
                    loadSettingsResult = this.LoadSettingsFile();
                }
                catch (ArgumentException ex)
                {
                    SelectIniFile = true;
                    return;
                }

                switch (loadSettingsResult)
                {
                    // Local ini missing: the user picks the shared ini file. Its path is saved
                    // into the local ini at ConfigLogic.IniFile, so the next pass of the loop
                    // finds that file and moves on. If the dialog is cancelled, the switch's break
                    // and the loop's break both run and setup continues with whatever
                    // configuration is loaded.
                    case 1:
                        try
                        {
                            using (OpenFileDialog fileDialoge = new OpenFileDialog())
                            {
                                fileDialoge.DefaultExt = "*.ini";
                                fileDialoge.Filter = "Ini files(*.ini) | *.ini";
                                fileDialoge.Title = "Dorvero INI-file";
                                fileDialoge.InitialDirectory = Environment.SpecialFolder.MyComputer.ToString();
                                if (fileDialoge.ShowDialog() == DialogResult.OK)
                                {
                                    this.ConfigLogic.CoreConfig.DorveroIniDirectory = fileDialoge.FileName;
                                    this.ConfigLogic.CoreConfig.Save(ConfigLogic.IniFile);
                                    this.ConfigLogic.ReadConfig(this.ConfigLogic.CoreConfig.DorveroIniDirectory);
                                    SelectIniFile = false;
                                    continue;
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            SelectIniFile = true;
                            return;
                        }
                        break;
                    // Shared file unreachable (for example, an unmapped network folder). Retry
                    // tries the load again; Cancel returns and leaves the add-in unconfigured.
                    case 2:
                        if (MessageBox.Show(ConfigLogic.CoreConfig.DorveroIniDirectory + " can't be found." + "\nConnect to the folder and Click Retry to get Outlook ME Toolbar to work right!", "ME Management Enterprise", MessageBoxButtons.RetryCancel, MessageBoxIcon.Hand) != DialogResult.Retry)
                        {
                            return;
                        }
                        continue;
                }
                break;
            }

            SelectIniFile = false;


            if (ConfigLogic.OutlookConfig != null)
            {
                // The window starts CalculatDaysBefore(OutlookDaysBefore) days back plus one day
                // and ends OutlookDaysAfter days ahead. Example: values 30 and 60 give a start 29
                // days ago and an end 60 days from now.
                LogicOutlook.StartDate = DateTime.Now.AddDays((double)(this.ConfigLogic.CalculatDaysBefore(ConfigLogic.OutlookConfig.OutlookDaysBefore) * -1)).AddDays(1.0);
                LogicOutlook.EndDate = DateTime.Now.AddDays((double)ConfigLogic.OutlookConfig.OutlookDaysAfter);
                LogicOutlook.IncludeRecurrences = ConfigLogic.OutlookConfig.IncludeRecurrences;
                LogicOutlook.MESU = ConfigLogic.switches.MESU;                            
                LogicOutlook.UserDomain = ConfigLogic.UserDomain;
                LogicOutlook.DorveroWorkingDirectory = ConfigLogic.UserConfig.DorveroWorkingDirectory;
                LogicOutlook.UserUpdateEmne = ConfigLogic.UserConfig.UserUpdateEmne;
                LogicOutlook.VidersendEmail = ConfigLogic.UserConfig.VidersendEmail;
                LogicOutlook.EmneLabel = ConfigLogic.UserTextLabels.label_emne;
                LogicOutlook.GemSendEmailAgainLabel = ConfigLogic.UserTextLabels.gensendEmailAgain_label;
                LogicOutlook.SaveEmailLabel = ConfigLogic.UserTextLabels.saveEmail;
                // Fixed tag string handed to the extension for marking mail items.
                LogicOutlook.MailItemTag = "[DORVERO]";

                LogicOutlook.AutoUpdateEmne = ConfigLogic.UserConfig.AutoUpdateEmne;
            }
            // Subscribed on every StartScript run.
            LogicOutlook.DebugMessage -= LogicOutlook_DebugMessage;
            LogicOutlook.DebugMessage += LogicOutlook_DebugMessage;
            // A fresh start timer is created on each run, but SetRunAtStartUp enables only the
            // first. On later runs the new timer therefore stays disabled.
            this.InitOnStartFunction();
            this.InitAutoSynkronisering();
            SetRunAtStartUp();
            if (this.ribbon != null)
            {
                this.ribbon.Invalidate();
            }
        }

        /// <summary>
        /// The 500 ms timer has AutoReset off, so each enabled timer ticks only once and the
        /// start-up work runs once. The tick arrives on a thread-pool thread.
        /// </summary>
        private void InitOnStartFunction()
        {
            OnStartFunctionTimer = new System.Timers.Timer()
            {
                Interval = 500,
                AutoReset = false,
                Enabled = false
            };

            OnStartFunctionTimer.Elapsed += async (sender, e) => await OnStartFunction();
        }

        /// <summary>
        /// Sets the repeating sync interval in minutes. A positive profile value wins. Otherwise
        /// the fourth entry of ConfigLogic.Outlook is parsed with 0 as the fallback. Example: 15
        /// becomes 15 × 60 × 1000 = 900000 ms.
        /// </summary>
        private void InitAutoSynkronisering()
        {
            // Without a user config nothing is set up; the timer keeps its disabled default.
            if (ConfigLogic.UserConfig == null)
            {
                return;
            }
            if (ConfigLogic.Outlook.Count > 3)
            {
                ConfigLogic.ProfileConfig.SyncInterval = ConfigLogic.ProfileConfig.SyncInterval < 0 ? Functions.GetIntValue(ConfigLogic.Outlook[3].Value, 0) : ConfigLogic.ProfileConfig.SyncInterval;
            }
            Log.Message(string.Format("InitAutoSynkronisering Interval: {0}", ConfigLogic.ProfileConfig.SyncInterval));

            // A zero or negative interval means no automatic sync, and the timer stays disabled.
            if (ConfigLogic.ProfileConfig.SyncInterval <= 0)
            {
                return;
            }

            AutoSynkroniseringTimer.Interval = (double)(ConfigLogic.ProfileConfig.SyncInterval * 60 * 1000);
            AutoSynkroniseringTimer.Enabled = AutoSynkroniseringTimer.Interval > 0;

            Log.Message(string.Format("InitAutoSynkronisering Interval: {0}", ConfigLogic.ProfileConfig.SyncInterval));
        }

        /// <summary>
        /// Stops the timer for the length of the run so slow syncs cannot overlap, and restarts it
        /// afterwards. Exceptions are logged rather than rethrown, so a failed run does not prevent
        /// the restart.
        /// </summary>
        private async void AutoSynkroniseringTimer_ElapsedAsync(object sender, ElapsedEventArgs e)
        {
            AutoSynkroniseringTimer.Stop();
            try
            {
                await this.AutoSynkronisering();
            }
            catch (Exception ex)
            {
                this.Log.Message(ex.Message);
            }
            AutoSynkroniseringTimer.Start();
        }

        /// <summary>
        /// Synchronous wrapper for StartScript's loop. It blocks the caller until loading ends and
        /// returns the same 0, 1 or 2 code.
        /// </summary>
        private int LoadSettingsFile()
        {
            return LoadSettingsFileAync().GetAwaiter().GetResult();
        }

        /// <summary>
        /// Loads configuration in order: the local ini (code 1 if absent), the culture's label
        /// file, the local ini contents, then the shared ini it names (code 2 if absent or
        /// unreadable), and finally the Outlook, user and profile sections.
        /// </summary>
        private async Task<int> LoadSettingsFileAync()
        {
            // A fresh CoreConfig is set before anything is read, so an early return never leaves
            // the previous load's values in place.
            this.ConfigLogic.CoreConfig = new iniSettings();
            this.Log.Message("[LoadSettingsFile] " + ConfigLogic.IniFile + " (Language: " + Thread.CurrentThread.CurrentCulture.Name + ")");
            if (!File.Exists(this.ConfigLogic.IniFile))
            {
                this.Log.Message("iniFile do not exists: " + ConfigLogic.IniFile);
                return 1;
            }
            FileInfo TextFile = this.ConfigLogic.GetLanguageFiles(Thread.CurrentThread.CurrentCulture.Name);
            await Task.Run(() => this.LoadUserLabelsConfig(TextFile.FullName)).ConfigureAwait(false);
            await Task.Run(() => this.LoadIniSettingsConfig()).ConfigureAwait(false);
            if (!new FileInfo(this.ConfigLogic.CoreConfig.DorveroIniDirectory).Exists)
            {
                return 2;
            }
            // Any failure while reading the shared file or its sections also returns 2, so the
            // user gets the Retry/Cancel prompt instead of an exception.
            try
            {
                this.ConfigLogic.ReadConfig(this.ConfigLogic.CoreConfig.DorveroIniDirectory);
                await Task.Run(() => this.ConfigLogic.LoadOutlookConfig()).ConfigureAwait(false);
                await Task.Run(() => this.ConfigLogic.LoadUserConfig()).ConfigureAwait(false);
                await Task.Run(() => this.ConfigLogic.LoadProfileConfig()).ConfigureAwait(false);

            }
            catch (Exception ex)
            {
                this.Log.Message(ex.Message);
                return 2;
            }
            // Logging follows the profile switch from here on; this is reached only after
            // ProfileConfig has loaded.
            this.Log.Enabled = ConfigLogic.ProfileConfig.LogSwitch;
            return 0;
        }

        /// <summary>
        /// Replaces all ribbon texts; every label and tip getter reads from the object loaded here.
        /// </summary>
        private void LoadUserLabelsConfig(string filename)
        {
            this.Log.Message("Userlabels: " + filename);
            this.ConfigLogic.UserTextLabels = new Userlabels();
            this.ConfigLogic.UserTextLabels = Userlabels.Load(filename);
        }

        /// <summary>
        /// Reads the local ini, which holds DorveroIniDirectory, the path of the shared file.
        /// </summary>
        private void LoadIniSettingsConfig()
        {
            this.ConfigLogic.CoreConfig = iniSettings.Load(this.ConfigLogic.IniFile);
        }

        /// <summary>
        /// Keeps a single settings window by closing any earlier instance before showing a new one
        /// in front.
        /// </summary>
        private void ShowSettingsWindow()
        {
            Log.Message("#Show SettingsPost");
            if (this.SettingsPost != null)
            {
                this.SettingsPost.Close();
                this.SettingsPost = null;
            }
            this.SettingsPost = new SettingsPost();
            this.SettingsPost.Show();
            this.SettingsPost.BringToFront();
        }




        /// <summary>
        /// Send hook for mails marked with the "SendMeBack" user property. A missing property, a
        /// non-mail item or any read failure counts as false, and the send proceeds. A marked mail
        /// sent while BlockDefaultSend is off asks the user; answering No sets Cancel, which stops
        /// the send.
        /// </summary>
        private void Application_ItemSend(object Item, ref bool Cancel)
        {
            bool mailBack;

            try
            {
                mailBack = (bool)((MailItem)Item).ItemProperties["SendMeBack"].Value;
            }
            catch (Exception)
            {
                mailBack = false;
            }

            if (!mailBack || this.LogicOutlook.BlockDefaultSend)
            {
                Cancel = false;
                return;
            }

            if (MessageBox.Show(this.ConfigLogic.UserTextLabels.Application_ItemSend, "ME Management Enterprise", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            {
                Cancel = false;
                return;
            }

            Cancel = true;
        }

        /// <summary>
        /// Runs once after start-up. It disables the timer first so later ticks do nothing,
        /// refreshes the language file, and then runs a sync only when SyncAtStartUp is on and a
        /// server name is set. The null control keeps that sync from opening windows for missing
        /// settings.
        /// </summary>
        private async Task OnStartFunction()
        {

            OnStartFunctionTimer.Enabled = false;

            if (ConfigLogic.UserConfig == null)
            {
                return;
            }

            Log.Message(DateTime.Now.ToLongTimeString() + " OnStartFunction");

            await ConfigLogic.GetLanguageUpdate(Thread.CurrentThread.CurrentCulture.Name);

            if (!ConfigLogic.ProfileConfig.SyncAtStartUp || String.IsNullOrEmpty(ConfigLogic.OutlookConfig.DorveroServerName))
            {
                return;
            }

            ribbon.Invalidate();

            await OnsynkroniseringButton(null);
        }

        /// <summary>
        /// Timer path into the sync. A run already in progress is left alone instead of being
        /// answered with the stop prompt the button shows.
        /// </summary>
        private async Task AutoSynkronisering()
        {
            Log.Message(DateTime.Now.ToLongTimeString() + " AutoSynkronisering");

            if (ConfigLogic.ThreadRuning)
                return;

            await OnsynkroniseringButton(null);
        }

        /// <summary>
        /// Office calls this once per ribbon type. Settings load here only when the local ini
        /// exists; otherwise loading waits for the first button click through SelectIniFile.
        /// StartScript runs on every call, so opening both the Explorer and a Read window loads it
        /// twice. Ribbon types not listed return null and get no custom ribbon.
        /// </summary>
        public string GetCustomUI(string ribbonID)
        {

            ConfigLogic.LoadSettings(Thread.CurrentThread.CurrentCulture.Name);
            if (File.Exists(ConfigLogic.IniFile))
            {
                StartScript();
            }


            Log.Message("Load::GetCustomUI:" + ribbonID.ToString());

            if (ribbonID == "Microsoft.Outlook.Explorer")
            {
                return GetResourceText("OutlookAddins.Ribbons.Explorer.xml");
            }

            if (ribbonID == "Microsoft.Outlook.Mail.Read")
            {
                return GetResourceText("OutlookAddins.Ribbons.MailRead.xml");
            }

            if (ribbonID == "Microsoft.Outlook.Mail.Compose")
            {
                return GetResourceText("OutlookAddins.Ribbons.MailCompose.xml");
            }

            Log.Message("End::GetCustomUI:" + ribbonID.ToString());


            return null;
        }

        /// <summary>
        /// Asks before saving an appointment that has no categories; answering No cancels the save.
        /// If the active inspector or its item cannot be read, the save proceeds.
        /// </summary>
        private void Aitem_Write(ref bool Cancel)
        {
            Cancel = false;
            object obj;
            try
            {
                obj = Globals.MEManagementEnterpriseAddIn.Application.ActiveInspector().CurrentItem;
            }
            catch
            {
                return;
            }
            if (obj == null)
            {
                return;
            }
            AppointmentItem ai = (AppointmentItem)obj;
            if (string.IsNullOrEmpty(ai.Categories) && MessageBox.Show(ConfigLogic.UserTextLabels.aitem_Write_Message, ConfigLogic.UserTextLabels.aitem_Write_Title, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
            {
                Cancel = true;
            }
            return;
        }

        /// <summary>
        /// Looks up an embedded resource by full manifest name, ignoring case. Example:
        /// "OutlookAddins.Ribbons.Explorer.xml" must match the resource's namespace-qualified name.
        /// Returns the whole text, or null when no name matches.
        /// </summary>
        private static string GetResourceText(string resourceName)
        {
            Assembly asm = Assembly.GetExecutingAssembly();
            string[] resourceNames = asm.GetManifestResourceNames();
            for (int i = 0; i < resourceNames.Length; ++i)
            {
                if (string.Compare(resourceName, resourceNames[i], StringComparison.OrdinalIgnoreCase) == 0)
                {
                    using (StreamReader resourceReader = new StreamReader(asm.GetManifestResourceStream(resourceNames[i])))
                    {
                        if (resourceReader != null)
                        {
                            return resourceReader.ReadToEnd();
                        }
                    }
                }
            }
            return null;
        }
    }
}
