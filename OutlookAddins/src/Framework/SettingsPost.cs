/*
 * Edits the add-in's settings. The values are held by the shared LogicConfig object: the Outlook
 * settings, the user settings, the profile settings and the core INI setting. The constructor and
 * SetValues load each settings object from its file, or create defaults when the file is absent,
 * and copy the values into the controls. After that they attach change handlers. Every handler
 * funnels into UpdateSettings, which reads all controls back, normalizes numbers and rewrites
 * every settings file. Choosing a new INI file re-reads its sections into ConfigLogic, refills the
 * form and then takes host, port and company from the first server entry.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Dorvero.Core.Config;
using Dorvero.Core.Config.Settings;
using Dorvero.Core.Constants;
using static Dorvero.Core.Constants.Folder;
using Dorvero.Core.Constants.Library;
using Dorvero.Core.Debugging;
using Color = System.Drawing.Color;

namespace Framework
{
    public class SettingsPost : System.Windows.Forms.Form
    {
        private System.ComponentModel.IContainer components;
        private GroupBox groupBox_Indstilinger;
        private Button button_exportPath;
        private TextBox textBox_exportPath;
        private CheckBox checkBox_EditMail;
        private PictureBox pictureBox1;
        /// <summary>
        /// Used only by button_exportPath_Click, which is the sole way to change textBox_exportPath
        /// because that box is read-only.
        /// </summary>
        private System.Windows.Forms.FolderBrowserDialog FolderBrowserDialog;
        private Button button_Luk;
        private Button button_DokumentType;
        private CheckBox checkBox_Editenma;
        private CheckBox checkBox_Vidersend;
        private GroupBox groupBox_Synkroniser;
        private CheckBox checkBox_Slave;
        private GroupBox groupBox2;
        private Button button_savePath;
        /// <summary>
        /// Saved to CoreConfig only when its text names an existing file, both here and in
        /// UpdateSettings.
        /// </summary>
        private TextBox textBox_IniPath;
        private GroupBox AutoSync;
        private CheckBox checkBox_SyncVedStart;
        private Label label6;
        /// <summary>
        /// Parsed by UpdateSettings; a value of zero or less is replaced by the fourth Outlook
        /// entry when that entry exists.
        /// </summary>
        private TextBox textBox_interval;
        private CheckBox checkBox_displaySwop;
        private GroupBox groupBox1;
        private Button button_TestSync;
        private GroupBox groupBox_userData;
        private Label label5;
        private TextBox textBox_Compary;
        private Label label4;
        /// <summary>
        /// Shown in clear text after Cryption.Decrypt, and stored only after Cryption.Encrypt.
        /// </summary>
        private TextBox textBox_password;
        private Label label3;
        private TextBox textBox_username;
        private GroupBox groupBox_Server;
        private CheckBox checkBox_sLog;
        private TextBox textBox_serverport;
        private Label label2;
        private Label label1;
        private TextBox textBox_servernavn;
        private PictureBox pictureBox3;
        private OpenFileDialog openFileDialog;
        private OpenFileDialog openFileDialog1;
        private Label label7;
        private TextBox textBox_Domain;
        private GroupBox groupBox_tiddif;
        private Label label8;
        private TextBox textBox_tiddif;

        /// <summary>
        /// The Outlook and user settings are loaded before the export path and the three subject
        /// and forwarding check boxes are filled. Their handlers are attached only afterwards, so
        /// filling the boxes does not trigger a save.
        /// </summary>
        public SettingsPost()
        {
            InitializeComponent();
            ConfigLogic.OutlookConfig = new UserSettings();
            if (File.Exists(ConfigLogic.WorkingFile))
            {
                ConfigLogic.OutlookConfig = UserSettings.Load(ConfigLogic.WorkingFile);
            }
            ConfigLogic.UserConfig = new pwdSettings();
            if (File.Exists(ConfigLogic.UserSettingsFile))
            {
                ConfigLogic.UserConfig = pwdSettings.Load(ConfigLogic.UserSettingsFile);
            }
            textBox_exportPath.Text = ConfigLogic.UserConfig.DorveroWorkingDirectory;
            checkBox_EditMail.Checked = ConfigLogic.UserConfig.AutoUpdateEmne;
            checkBox_Vidersend.Checked = ConfigLogic.UserConfig.VidersendEmail;
            checkBox_Editenma.Checked = ConfigLogic.UserConfig.UserUpdateEmne;
            // These three subscriptions are made once, here. RemoveOnChanged and SetValues never
            // touch them, and SetValues does not refill these boxes either.
            checkBox_EditMail.CheckedChanged += checkBox_OnChanged;
            checkBox_Vidersend.CheckedChanged += checkBox_OnChanged;
            checkBox_Editenma.CheckedChanged += checkBox_OnChanged;
            // The user name box stays editable only when the toolbar configuration has an entry
            // named UsernameEnable.
            if (ConfigLogic.Toolbars.Get("UsernameEnable") == null)
            {
                textBox_username.Enabled = false;
            }

            // The domain box is read-only in the designer; only with the MESU switch does it
            // become editable, and only then does SetValues wire it to save.
            if (ConfigLogic.switches.MESU)
            {
                textBox_Domain.ReadOnly = false;
                textBox_Domain.BackColor = Color.White;
            }

            // SetValues reloads all three settings files and attaches the handlers.
            // SetServerHostOnIniUpdate(false) returns at once, so the server fields come from the
            // saved settings rather than the INI server list.
            SetValues();
            SetServerHostOnIniUpdate(false);
            Updatelabels();
            checkBox_displaySwop.Enabled = ConfigLogic.Toolbars.IsEnabled("OutlookAutoUpdate");
            checkBox_Slave.Enabled = ConfigLogic.Toolbars.IsEnabled("SlaveStatus");
            textBox_tiddif.Enabled = ConfigLogic.Toolbars.IsEnabled("SyncTidDif");
        }

        /// <summary>
        /// Replaces every designer text with the configured label set. This runs after SetValues,
        /// and setting a label or caption raises no save.
        /// </summary>
        private void Updatelabels()
        {
            Text = ConfigLogic.UserTextLabels.SettingHeader;
            groupBox_Indstilinger.Text = ConfigLogic.UserTextLabels.groupBox_Indstilinger;
            button_exportPath.Text = ConfigLogic.UserTextLabels.button_exportPath;
            checkBox_EditMail.Text = ConfigLogic.UserTextLabels.checkBox_EditMail;
            checkBox_Vidersend.Text = ConfigLogic.UserTextLabels.checkBox_Vidersend;
            checkBox_Editenma.Text = ConfigLogic.UserTextLabels.checkBox_Editenma;
            groupBox_Synkroniser.Text = ConfigLogic.UserTextLabels.groupBox_Synkroniser;
            groupBox_Server.Text = ConfigLogic.UserTextLabels.groupBox_Server;
            label1.Text = ConfigLogic.UserTextLabels.label1;
            label2.Text = ConfigLogic.UserTextLabels.label2;
            checkBox_sLog.Text = ConfigLogic.UserTextLabels.checkBox_sLog;
            groupBox_userData.Text = ConfigLogic.UserTextLabels.groupBox_userData;
            label5.Text = ConfigLogic.UserTextLabels.label5;
            label3.Text = ConfigLogic.UserTextLabels.label3;
            label4.Text = ConfigLogic.UserTextLabels.label4;
            label7.Text = ConfigLogic.UserTextLabels.label7;
            groupBox2.Text = ConfigLogic.UserTextLabels.groupBox2;
            button_savePath.Text = ConfigLogic.UserTextLabels.button_savePath;
            groupBox_tiddif.Text = ConfigLogic.UserTextLabels.groupBox_tiddif;
            label8.Text = ConfigLogic.UserTextLabels.label8;
            AutoSync.Text = ConfigLogic.UserTextLabels.AutoSync;
            label6.Text = ConfigLogic.UserTextLabels.label6;
            checkBox_SyncVedStart.Text = ConfigLogic.UserTextLabels.checkBox_SyncVedStart;
            checkBox_displaySwop.Text = ConfigLogic.UserTextLabels.checkBox_displaySwop;
            checkBox_Slave.Text = ConfigLogic.UserTextLabels.checkBox_Slave;
            button_Luk.Text = ConfigLogic.UserTextLabels.button_Luk;
            button_DokumentType.Text = ConfigLogic.UserTextLabels.button_DokumentType;
        }

        /// <summary>
        /// With update true and at least one server entry, this copies host, port and company from
        /// servers[0]. It then calls UpdateSettings explicitly, because textBox_servernavn has
        /// no change handler and the host name would otherwise not be saved.
        /// </summary>
        private void SetServerHostOnIniUpdate(bool update)
        {
            if (!update || ConfigLogic.servers.Count == 0) return;

            textBox_servernavn.Text = ConfigLogic.servers[0].Hostname;
            textBox_serverport.Text = ConfigLogic.servers[0].Port.ToString();
            textBox_Compary.Text = ConfigLogic.servers[0].Comparyname;
            UpdateSettings();
        }
        /// <summary>
        /// A partly typed path raises TextChanged on every keystroke but saves only once the text
        /// names an existing file.
        /// </summary>
        private void textBox_IniPath_TextChanged(object sender, System.EventArgs e)
        {
            if (File.Exists(textBox_IniPath.Text))
            {
                UpdateSettings();
            }
        }
        private void checkBox_OnChanged(object sender, System.EventArgs e)
        {
            UpdateSettings();
        }
        private void checkBox_CheckedChanged(object sender, System.EventArgs e)
        {
            UpdateSettings();
        }

        /// <summary>
        /// Set by the field initializer, which runs before the constructor body, so the constructor
        /// can use it. Every read and write in this form goes through this one object.
        /// </summary>
        private LogicConfig ConfigLogic { get; } = LogicConfig.GetInstance();

        /// <summary>
        /// Reads every control back into the settings objects and saves them, in this order: the
        /// Outlook settings to WorkingFile, the core INI setting to IniFile when the path exists,
        /// then the user settings and the profile settings. Because it reads all controls at once,
        /// running it while they are half filled would write mixed old and new values.
        /// </summary>
        private void UpdateSettings()
        {
            if (ConfigLogic.OutlookConfig == null)
            {
                ConfigLogic.OutlookConfig = new UserSettings();
            }

            if (ConfigLogic.UserConfig == null)
            {
                ConfigLogic.UserConfig = new pwdSettings();
            }

            if (ConfigLogic.OutlookConfig != null)
            {
                ConfigLogic.OutlookConfig.DorveroServerName = textBox_servernavn.Text;

                // A path that does not exist is not stored, so CoreConfig keeps the last valid INI
                // path.
                if (File.Exists(textBox_IniPath.Text))
                {
                    ConfigLogic.CoreConfig.DorveroIniDirectory = textBox_IniPath.Text;
                    ConfigLogic.CoreConfig.Save(ConfigLogic.IniFile);
                }

                // int.Parse throws on empty, non-numeric or overflowing text; for example "",
                // "abc" or "99999999999" all store port 0.
                try
                {
                    ConfigLogic.OutlookConfig.DorveroServerPort = int.Parse(textBox_serverport.Text);
                }
                catch
                {
                    ConfigLogic.OutlookConfig.DorveroServerPort = 0;
                }

                ConfigLogic.OutlookConfig.Save(ConfigLogic.WorkingFile);
            }

            if (ConfigLogic.UserConfig != null)
            {
                ConfigLogic.UserConfig.DorveroWorkingDirectory = textBox_exportPath.Text;
                ConfigLogic.UserConfig.AutoUpdateEmne = checkBox_EditMail.Checked;
                ConfigLogic.UserConfig.UserUpdateEmne = checkBox_Editenma.Checked;
                ConfigLogic.UserConfig.VidersendEmail = checkBox_Vidersend.Checked;
                ConfigLogic.UserConfig.OutlookAutoUpdate = checkBox_displaySwop.Checked;
                ConfigLogic.ProfileConfig.SlaveStatus = checkBox_Slave.Checked;
                ConfigLogic.UserConfig.DorveroCompary = textBox_Compary.Text;
                ConfigLogic.ProfileConfig.DorveroUsername = textBox_username.Text;
                // Stored encrypted; SetValues applies Cryption.Decrypt when it shows the value
                // again.
                ConfigLogic.ProfileConfig.DorveroPassword = Cryption.Encrypt(textBox_password.Text);

                // LOG

                ConfigLogic.ProfileConfig.LogSwitch = checkBox_sLog.Checked;

                if (ConfigLogic.switches.MESU)
                {
                    ConfigLogic.UserConfig.DorveroDomain = textBox_Domain.Text;
                }

                ConfigLogic.ProfileConfig.LogSwitch = checkBox_sLog.Checked;

                // Sync Start op
                ConfigLogic.ProfileConfig.SyncAtStartUp = checkBox_SyncVedStart.Checked;
                // GetIntValue is called with 0 as the default. When the result is negative and
                // Outlook holds more than three entries, Outlook[3].Value is used instead. For
                // example, text "-1" with that entry at "15" saves 15, while "0" turns automatic
                // sync off. Unless the user is editing it, the box is then rewritten with the
                // stored value, so the user sees the number actually saved.
                var syncInterval = Functions.GetIntValue(textBox_interval.Text, 0);

                if (ConfigLogic.Outlook.Count > 3 && syncInterval < 0)
                {
                    syncInterval = Functions.GetIntValue(ConfigLogic.Outlook[3].Value, 0);
                }
                ConfigLogic.ProfileConfig.SyncInterval = syncInterval;
                if (!textBox_interval.Focused)
                    textBox_interval.Text = ConfigLogic.ProfileConfig.SyncInterval.ToString();

                // Same parse-and-rewrite as the interval, but with no fallback, so text "abc" is
                // saved and shown as whatever GetIntValue returns for its default of 0.
                ConfigLogic.UserConfig.SyncTidDif = Functions.GetIntValue(textBox_tiddif.Text, 0);
                if (!textBox_tiddif.Focused)
                    textBox_tiddif.Text = ConfigLogic.UserConfig.SyncTidDif.ToString();

                ConfigLogic.UserConfig.Save(ConfigLogic.UserSettingsFile);
                ConfigLogic.ProfileConfig.Save(ConfigLogic.ProfileConfigFile);

                // Applies the log switch to the running logger after saving, so it takes effect
                // without a restart.
                Log.GetInstance().Enabled = ConfigLogic.ProfileConfig.LogSwitch;
            }
        }

        private void button_exportPath_Click(object sender, System.EventArgs e)
        {
            FolderBrowserDialog.RootFolder = Environment.SpecialFolder.MyComputer;

            // An empty path leaves the dialog's previous selection in place; a non-empty one
            // preselects the current export folder.
            if (textBox_exportPath.Text.Length > 0)
            {
                FolderBrowserDialog.SelectedPath = textBox_exportPath.Text;
            }

            if (FolderBrowserDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                textBox_exportPath.Text = FolderBrowserDialog.SelectedPath;
                UpdateSettings();
            }
        }

        /// <summary>
        /// Close raises FormClosing, whose handler saves every setting, so closing the form never
        /// drops edits.
        /// </summary>
        private void button_Luk_Click(object sender, System.EventArgs e)
        {
            Close();
        }

        ///<summary>
        /// Fortryd med Escape tasten
        /// </summary>
        private void ActionKeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            // Attached in InitializeComponent to the form itself, the export and close buttons and
            // checkBox_EditMail.
            if (e.KeyCode == System.Windows.Forms.Keys.Escape) Close();
        }

        private void button_savePath_Click(object sender, System.EventArgs e)
        {
        }

        /// <summary>
        /// This final save also catches edits to controls without a change handler, such as the
        /// server name.
        /// </summary>
        private void settings_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
        {
            UpdateSettings();
        }

        private void settingsPost_Activated(object sender, System.EventArgs e)
        {
        }

        private void checkBox_Editenma_CheckedChanged(object sender, System.EventArgs e)
        {
        }

        private void textBox_SavePath_TextChanged(object sender, System.EventArgs e)
        {
        }

        private void button_TestSync_Click(object sender, System.EventArgs e)
        {
        }

        private bool TestConnect()
        {
            return true;
        }

        /// <summary>
        /// If the INI box holds a path to an existing file, the dialog opens in its folder; otherwise it
        /// opens in DocumentFolder. An empty box keeps the designer's start folder.
        /// </summary>
        private void button_savePath_Click_1(object sender, System.EventArgs e)
        {
            if (textBox_IniPath.Text.Length > 0)
            {
                if (File.Exists(textBox_IniPath.Text))
                {
                    openFileDialog.InitialDirectory = Path.GetDirectoryName(textBox_IniPath.Text);
                }
                else
                {
                    openFileDialog.InitialDirectory = Dorvero.Core.Constants.Folder.DocumentFolder.FullName;
                }
            }

            if (openFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                // Assigning the path raises TextChanged, and its handler saves the current control
                // values before the new INI is read.
                textBox_IniPath.Text = openFileDialog.FileName;

                ConfigLogic.CoreConfig.DorveroIniDirectory = textBox_IniPath.Text;
                ConfigLogic.CoreConfig.Save(ConfigLogic.IniFile);

                // INI læsning

                var configHandeler = new ReadConfig(ConfigLogic.CoreConfig.DorveroIniDirectory);
                // Each Get call fills the matching section object held by ConfigLogic from the
                // chosen INI, so later toolbar, switch and server lookups see the new file.
                configHandeler.GetNetConfig(ConfigLogic.net);
                configHandeler.GetObsConfig(ConfigLogic.obs);
                configHandeler.GetServerConfig(ConfigLogic.server);
                configHandeler.GetServersConfig(ConfigLogic.servers);
                configHandeler.GetSwitchesConfig(ConfigLogic.switches);
                configHandeler.GetToolsConfig(ConfigLogic.tools);
                configHandeler.GetToolBarConfig(ConfigLogic.Toolbars);
                configHandeler.GetFilesConfig(ConfigLogic.Files);

                // Load

                if (File.Exists(ConfigLogic.WorkingFile))
                {
                    ConfigLogic.OutlookConfig = UserSettings.Load(ConfigLogic.WorkingFile);
                }

                if (File.Exists(ConfigLogic.UserSettingsFile))
                {
                    ConfigLogic.UserConfig = pwdSettings.Load(ConfigLogic.UserSettingsFile);
                }

                // This order is required. RemoveOnChanged detaches the handlers so SetValues can
                // fill the controls without saving half-updated values. SetValues then reattaches
                // them. Finally, the server values are copied and saved.
                RemoveOnChanged(); SetValues(); SetServerHostOnIniUpdate(true);
            }
        }

        /// <summary>
        /// Mirrors the subscriptions made at the end of SetValues, including the repeated port
        /// handler. It must run before each further call to SetValues, or every event would gain
        /// another subscription and save once more per change.
        /// </summary>
        private void RemoveOnChanged()
        {
            textBox_serverport.TextChanged -= new System.EventHandler(checkBox_OnChanged);
            textBox_serverport.TextChanged -= new System.EventHandler(checkBox_OnChanged);
            textBox_Compary.TextChanged -= new System.EventHandler(checkBox_OnChanged);
            textBox_username.TextChanged -= new System.EventHandler(checkBox_OnChanged);
            textBox_password.TextChanged -= new System.EventHandler(checkBox_OnChanged);
            textBox_Domain.TextChanged -= new System.EventHandler(checkBox_OnChanged);

            checkBox_sLog.CheckedChanged -= new System.EventHandler(checkBox_CheckedChanged);
            checkBox_displaySwop.CheckedChanged -= new System.EventHandler(checkBox_CheckedChanged);
            checkBox_Slave.CheckedChanged -= new System.EventHandler(checkBox_CheckedChanged);

            textBox_tiddif.TextChanged -= new System.EventHandler(checkBox_OnChanged);
            textBox_interval.TextChanged -= new System.EventHandler(checkBox_OnChanged);

            textBox_IniPath.TextChanged -= new System.EventHandler(textBox_IniPath_TextChanged);
            checkBox_SyncVedStart.CheckedChanged -= new System.EventHandler(checkBox_CheckedChanged);
        }

        /// <summary>
        /// Replaces all three settings objects with their file contents, or with new defaults when
        /// a file is missing, so any unsaved in-memory changes are discarded. Handlers are attached
        /// only at the end, so filling the controls here never triggers UpdateSettings.
        /// </summary>
        private void SetValues()
        {
            ConfigLogic.OutlookConfig = new UserSettings();
            if (File.Exists(ConfigLogic.WorkingFile))
            {
                ConfigLogic.OutlookConfig = UserSettings.Load(ConfigLogic.WorkingFile);
            }
            ConfigLogic.UserConfig = new pwdSettings();
            if (File.Exists(ConfigLogic.UserSettingsFile))
            {
                ConfigLogic.UserConfig = pwdSettings.Load(ConfigLogic.UserSettingsFile);
            }
            ConfigLogic.ProfileConfig = new ProfileConfig();
            if (File.Exists(ConfigLogic.ProfileConfigFile))
            {
                ConfigLogic.ProfileConfig = ProfileConfig.Load(ConfigLogic.ProfileConfigFile);
            }

            textBox_servernavn.Text = ConfigLogic.OutlookConfig.DorveroServerName;
            textBox_serverport.Text = ConfigLogic.OutlookConfig.DorveroServerPort.ToString();
            textBox_IniPath.Text = ConfigLogic.CoreConfig.DorveroIniDirectory;
            textBox_Compary.Text = ConfigLogic.UserConfig.DorveroCompary;
            textBox_username.Text = ConfigLogic.ProfileConfig.DorveroUsername;
            textBox_password.Text = Cryption.Decrypt(ConfigLogic.ProfileConfig.DorveroPassword);

            // USERSETTINGS

            if (ConfigLogic.switches.MESU)
            {
                textBox_Domain.Text = ConfigLogic.UserConfig.DorveroDomain;
            }
            else
            {
                textBox_Domain.Text = ConfigLogic.UserDomain;
            }

            checkBox_displaySwop.Checked = ConfigLogic.UserConfig.OutlookAutoUpdate;

            // PROFILCONFIG

            checkBox_Slave.Checked = ConfigLogic.ProfileConfig.SlaveStatus;
            checkBox_sLog.Checked = ConfigLogic.ProfileConfig.LogSwitch;

            // Applies the same fallback as UpdateSettings, but only in memory: a negative interval
            // shows the fourth Outlook entry and is saved only by the next UpdateSettings.
            if (ConfigLogic.Outlook.Count > 3)
            {
                ConfigLogic.ProfileConfig.SyncInterval = ConfigLogic.ProfileConfig.SyncInterval < 0 ?
                    Functions.GetIntValue(ConfigLogic.Outlook[3].Value, 0)
                    : ConfigLogic.ProfileConfig.SyncInterval;
            }

            checkBox_SyncVedStart.Checked = ConfigLogic.ProfileConfig.SyncAtStartUp;

            textBox_interval.Text = ConfigLogic.ProfileConfig.SyncInterval.ToString();
            textBox_tiddif.Text = ConfigLogic.UserConfig.SyncTidDif.ToString();

            textBox_serverport.TextChanged += new System.EventHandler(checkBox_OnChanged);
            textBox_serverport.TextChanged += new System.EventHandler(checkBox_OnChanged);
            textBox_Compary.TextChanged += new System.EventHandler(checkBox_OnChanged);

            textBox_username.TextChanged += new System.EventHandler(checkBox_OnChanged);
            textBox_password.TextChanged += new System.EventHandler(checkBox_OnChanged);

            // The domain box only raises saves when it is editable, which matches the MESU check
            // in the constructor.
            if (ConfigLogic.switches.MESU)
            {
                textBox_Domain.TextChanged += new System.EventHandler(checkBox_OnChanged);
            }

            checkBox_sLog.CheckedChanged += new System.EventHandler(checkBox_CheckedChanged);
            checkBox_displaySwop.CheckedChanged += new System.EventHandler(checkBox_CheckedChanged);
            checkBox_Slave.CheckedChanged += new System.EventHandler(checkBox_CheckedChanged);

            textBox_tiddif.TextChanged += new System.EventHandler(checkBox_OnChanged);
            textBox_interval.TextChanged += new System.EventHandler(checkBox_OnChanged);

            textBox_IniPath.TextChanged += new System.EventHandler(textBox_IniPath_TextChanged);
            checkBox_SyncVedStart.CheckedChanged += new System.EventHandler(checkBox_CheckedChanged);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout with the designer defaults. Updatelabels later replaces the visible
        /// texts, while names, positions, dialog filters and the read-only states set here stay in
        /// effect.
        /// </summary>
        private void InitializeComponent()
        {
            groupBox_Indstilinger = new GroupBox();
            checkBox_Editenma = new CheckBox();
            checkBox_Vidersend = new CheckBox();
            button_DokumentType = new Button();
            button_exportPath = new Button();
            textBox_exportPath = new TextBox();
            checkBox_EditMail = new CheckBox();
            pictureBox1 = new PictureBox();
            FolderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();
            button_Luk = new Button();
            groupBox_Synkroniser = new GroupBox();
            groupBox_tiddif = new GroupBox();
            label8 = new Label();
            textBox_tiddif = new TextBox();
            checkBox_Slave = new CheckBox();
            groupBox2 = new GroupBox();
            button_savePath = new Button();
            textBox_IniPath = new TextBox();
            AutoSync = new GroupBox();
            checkBox_SyncVedStart = new CheckBox();
            label6 = new Label();
            textBox_interval = new TextBox();
            checkBox_displaySwop = new CheckBox();
            groupBox1 = new GroupBox();
            button_TestSync = new Button();
            groupBox_userData = new GroupBox();
            label7 = new Label();
            textBox_Domain = new TextBox();
            label5 = new Label();
            textBox_Compary = new TextBox();
            label4 = new Label();
            textBox_password = new TextBox();
            label3 = new Label();
            textBox_username = new TextBox();
            groupBox_Server = new GroupBox();
            checkBox_sLog = new CheckBox();
            textBox_serverport = new TextBox();
            label2 = new Label();
            label1 = new Label();
            textBox_servernavn = new TextBox();
            pictureBox3 = new PictureBox();
            openFileDialog = new OpenFileDialog();
            openFileDialog1 = new OpenFileDialog();
            groupBox_Indstilinger.SuspendLayout();
            ((ISupportInitialize)(pictureBox1)).BeginInit();
            groupBox_Synkroniser.SuspendLayout();
            groupBox_tiddif.SuspendLayout();
            groupBox2.SuspendLayout();
            AutoSync.SuspendLayout();
            groupBox1.SuspendLayout();
            groupBox_userData.SuspendLayout();
            groupBox_Server.SuspendLayout();
            ((ISupportInitialize)(pictureBox3)).BeginInit();
            SuspendLayout();
            //
            // groupBox_Indstilinger
            //
            groupBox_Indstilinger.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            groupBox_Indstilinger.Controls.Add(checkBox_Editenma);
            groupBox_Indstilinger.Controls.Add(checkBox_Vidersend);
            groupBox_Indstilinger.Controls.Add(button_DokumentType);
            groupBox_Indstilinger.Controls.Add(button_exportPath);
            groupBox_Indstilinger.Controls.Add(textBox_exportPath);
            groupBox_Indstilinger.Controls.Add(checkBox_EditMail);
            groupBox_Indstilinger.Controls.Add(pictureBox1);
            groupBox_Indstilinger.FlatStyle = FlatStyle.Flat;
            groupBox_Indstilinger.Font = new Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            groupBox_Indstilinger.Location = new Point(12, 12);
            groupBox_Indstilinger.Name = "groupBox_Indstilinger";
            groupBox_Indstilinger.Size = new Size(454, 129);
            groupBox_Indstilinger.TabIndex = 2;
            groupBox_Indstilinger.TabStop = false;
            groupBox_Indstilinger.Text = "Indstilinger for eksport af e-mails";
            //
            // checkBox_Editenma
            //
            checkBox_Editenma.AutoSize = true;
            checkBox_Editenma.Location = new Point(194, 97);
            checkBox_Editenma.Name = "checkBox_Editenma";
            checkBox_Editenma.Size = new Size(170, 17);
            checkBox_Editenma.TabIndex = 5;
            checkBox_Editenma.Text = "Kan tilføje tekst til emne feltet";
            checkBox_Editenma.UseVisualStyleBackColor = true;
            checkBox_Editenma.CheckedChanged += new System.EventHandler(checkBox_Editenma_CheckedChanged);
            //
            // checkBox_Vidersend
            //
            checkBox_Vidersend.AutoSize = true;
            checkBox_Vidersend.Location = new Point(22, 97);
            checkBox_Vidersend.Name = "checkBox_Vidersend";
            checkBox_Vidersend.Size = new Size(166, 17);
            checkBox_Vidersend.TabIndex = 4;
            checkBox_Vidersend.Text = "Videresend E-mail til Opfølger";
            checkBox_Vidersend.UseVisualStyleBackColor = true;
            //
            // button_DokumentType
            //
            button_DokumentType.Location = new Point(335, 47);
            button_DokumentType.Name = "button_DokumentType";
            button_DokumentType.Size = new Size(103, 21);
            button_DokumentType.TabIndex = 3;
            button_DokumentType.Text = "Dokument Type";
            button_DokumentType.UseVisualStyleBackColor = true;
            button_DokumentType.Visible = false;
            //
            // button_exportPath
            //
            button_exportPath.Image = OutlookAddins.Properties.Resources.icon_dir;
            button_exportPath.ImageAlign = ContentAlignment.MiddleLeft;
            button_exportPath.Location = new Point(76, 47);
            button_exportPath.Name = "button_exportPath";
            button_exportPath.Size = new Size(96, 21);
            button_exportPath.TabIndex = 0;
            button_exportPath.Text = "Gennemsøg";
            button_exportPath.TextAlign = ContentAlignment.MiddleLeft;
            button_exportPath.TextImageRelation = TextImageRelation.ImageBeforeText;
            button_exportPath.UseVisualStyleBackColor = true;
            button_exportPath.Click += new System.EventHandler(button_exportPath_Click);
            button_exportPath.KeyDown += new KeyEventHandler(ActionKeyDown);
            //
            // textBox_exportPath
            //
            textBox_exportPath.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            textBox_exportPath.BackColor = SystemColors.Window;
            textBox_exportPath.Location = new Point(76, 20);
            textBox_exportPath.Name = "textBox_exportPath";
            textBox_exportPath.ReadOnly = true;
            textBox_exportPath.Size = new Size(362, 21);
            textBox_exportPath.TabIndex = 2;
            textBox_exportPath.TabStop = false;
            //
            // checkBox_EditMail
            //
            checkBox_EditMail.AutoSize = true;
            checkBox_EditMail.Location = new Point(22, 74);
            checkBox_EditMail.Name = "checkBox_EditMail";
            checkBox_EditMail.Size = new Size(330, 17);
            checkBox_EditMail.TabIndex = 1;
            checkBox_EditMail.Text = "Automatisk opdatering af [DORVERO] i emnet på E-mail ved eksport";
            checkBox_EditMail.UseVisualStyleBackColor = true;
            checkBox_EditMail.KeyDown += new KeyEventHandler(ActionKeyDown);
            //
            // pictureBox1
            //
            pictureBox1.Image = OutlookAddins.Properties.Resources.export;
            pictureBox1.Location = new Point(22, 20);
            pictureBox1.Name = "pictureBox1";
            pictureBox1.Size = new Size(48, 48);
            pictureBox1.SizeMode = PictureBoxSizeMode.StretchImage;
            pictureBox1.TabIndex = 0;
            pictureBox1.TabStop = false;
            //
            // button_Luk
            //
            button_Luk.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            button_Luk.Image = OutlookAddins.Properties.Resources.icon_close;
            button_Luk.ImageAlign = ContentAlignment.MiddleLeft;
            button_Luk.Location = new Point(382, 589);
            button_Luk.Name = "button_Luk";
            button_Luk.Size = new Size(84, 23);
            button_Luk.TabIndex = 22;
            button_Luk.Text = "Luk";
            button_Luk.UseVisualStyleBackColor = true;
            button_Luk.Click += new System.EventHandler(button_Luk_Click);
            button_Luk.KeyDown += new KeyEventHandler(ActionKeyDown);
            //
            // groupBox_Synkroniser
            //
            groupBox_Synkroniser.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            groupBox_Synkroniser.Controls.Add(groupBox_tiddif);
            groupBox_Synkroniser.Controls.Add(checkBox_Slave);
            groupBox_Synkroniser.Controls.Add(groupBox2);
            groupBox_Synkroniser.Controls.Add(AutoSync);
            groupBox_Synkroniser.Controls.Add(checkBox_displaySwop);
            groupBox_Synkroniser.Controls.Add(groupBox1);
            groupBox_Synkroniser.Controls.Add(groupBox_userData);
            groupBox_Synkroniser.Controls.Add(groupBox_Server);
            groupBox_Synkroniser.Controls.Add(pictureBox3);
            groupBox_Synkroniser.Font = new Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            groupBox_Synkroniser.Location = new Point(12, 146);
            groupBox_Synkroniser.Name = "groupBox_Synkroniser";
            groupBox_Synkroniser.Size = new Size(454, 437);
            groupBox_Synkroniser.TabIndex = 27;
            groupBox_Synkroniser.TabStop = false;
            groupBox_Synkroniser.Text = "Indstilinger for synkronisering";
            //
            // groupBox_tiddif
            //
            groupBox_tiddif.Controls.Add(label8);
            groupBox_tiddif.Controls.Add(textBox_tiddif);
            groupBox_tiddif.Location = new Point(22, 320);
            groupBox_tiddif.Name = "groupBox_tiddif";
            groupBox_tiddif.Size = new Size(127, 79);
            groupBox_tiddif.TabIndex = 22;
            groupBox_tiddif.TabStop = false;
            groupBox_tiddif.Text = "Tids difference";
            //
            // label8
            //
            label8.AutoSize = true;
            label8.Location = new Point(13, 26);
            label8.Name = "label8";
            label8.Size = new Size(58, 13);
            label8.TabIndex = 1;
            label8.Text = "I sekunder";
            //
            // textBox_tiddif
            //
            textBox_tiddif.Location = new Point(79, 23);
            textBox_tiddif.Name = "textBox_tiddif";
            textBox_tiddif.Size = new Size(40, 21);
            textBox_tiddif.TabIndex = 0;
            //
            // checkBox_Slave
            //
            checkBox_Slave.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            checkBox_Slave.AutoSize = true;
            checkBox_Slave.Location = new Point(283, 410);
            checkBox_Slave.Name = "checkBox_Slave";
            checkBox_Slave.Size = new Size(157, 17);
            checkBox_Slave.TabIndex = 21;
            checkBox_Slave.Text = "Slave (Opdatere ikke dorvero)";
            checkBox_Slave.UseVisualStyleBackColor = true;
            //
            // groupBox2
            //
            groupBox2.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            groupBox2.Controls.Add(button_savePath);
            groupBox2.Controls.Add(textBox_IniPath);
            groupBox2.Location = new Point(76, 236);
            groupBox2.Name = "groupBox2";
            groupBox2.Size = new Size(360, 78);
            groupBox2.TabIndex = 20;
            groupBox2.TabStop = false;
            groupBox2.Text = "Dorvero INI File";
            //
            // button_savePath
            //
            button_savePath.Image = OutlookAddins.Properties.Resources.icon_dir;
            button_savePath.ImageAlign = ContentAlignment.MiddleLeft;
            button_savePath.Location = new Point(10, 44);
            button_savePath.Name = "button_savePath";
            button_savePath.Size = new Size(96, 21);
            button_savePath.TabIndex = 5;
            button_savePath.Text = "Gennemsøg";
            button_savePath.TextAlign = ContentAlignment.MiddleLeft;
            button_savePath.TextImageRelation = TextImageRelation.ImageBeforeText;
            button_savePath.UseVisualStyleBackColor = true;
            button_savePath.Click += new System.EventHandler(button_savePath_Click_1);
            //
            // textBox_IniPath
            //
            textBox_IniPath.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            textBox_IniPath.BackColor = SystemColors.Window;
            textBox_IniPath.Location = new Point(10, 18);
            textBox_IniPath.Name = "textBox_IniPath";
            textBox_IniPath.Size = new Size(340, 21);
            textBox_IniPath.TabIndex = 4;
            textBox_IniPath.TabStop = false;
            //
            // AutoSync
            //
            AutoSync.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            AutoSync.Controls.Add(checkBox_SyncVedStart);
            AutoSync.Controls.Add(label6);
            AutoSync.Controls.Add(textBox_interval);
            AutoSync.Location = new Point(155, 320);
            AutoSync.Name = "AutoSync";
            AutoSync.Size = new Size(283, 79);
            AutoSync.TabIndex = 19;
            AutoSync.TabStop = false;
            AutoSync.Text = "Automatisk synkronisering";
            //
            // checkBox_SyncVedStart
            //
            checkBox_SyncVedStart.Location = new Point(9, 47);
            checkBox_SyncVedStart.Name = "checkBox_SyncVedStart";
            checkBox_SyncVedStart.Size = new Size(232, 20);
            checkBox_SyncVedStart.TabIndex = 19;
            checkBox_SyncVedStart.Text = "Synkronisering Ved Outlook Start";
            checkBox_SyncVedStart.UseVisualStyleBackColor = true;
            //
            // label6
            //
            label6.AutoSize = true;
            label6.Location = new Point(6, 23);
            label6.Name = "label6";
            label6.Size = new Size(182, 13);
            label6.TabIndex = 16;
            label6.Text = "Interval (Tid) i minutter [0 = disable]";
            //
            // textBox_interval
            //
            textBox_interval.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            textBox_interval.Location = new Point(226, 20);
            textBox_interval.Name = "textBox_interval";
            textBox_interval.Size = new Size(51, 21);
            textBox_interval.TabIndex = 17;
            //
            // checkBox_displaySwop
            //
            checkBox_displaySwop.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            checkBox_displaySwop.Location = new Point(20, 405);
            checkBox_displaySwop.Name = "checkBox_displaySwop";
            checkBox_displaySwop.Size = new Size(416, 26);
            checkBox_displaySwop.TabIndex = 18;
            checkBox_displaySwop.Text = "Synkronisering uden bruger interaktion.";
            checkBox_displaySwop.UseVisualStyleBackColor = true;
            //
            // groupBox1
            //
            groupBox1.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            groupBox1.Controls.Add(button_TestSync);
            groupBox1.Location = new Point(334, 99);
            groupBox1.Name = "groupBox1";
            groupBox1.Size = new Size(102, 131);
            groupBox1.TabIndex = 3;
            groupBox1.TabStop = false;
            groupBox1.Text = "TEST";
            groupBox1.Visible = false;
            //
            // button_TestSync
            //
            button_TestSync.Image = OutlookAddins.Properties.Resources._1386687857_tests;
            button_TestSync.ImageAlign = ContentAlignment.MiddleLeft;
            button_TestSync.Location = new Point(6, 17);
            button_TestSync.Name = "button_TestSync";
            button_TestSync.Size = new Size(88, 25);
            button_TestSync.TabIndex = 20;
            button_TestSync.Text = "Test";
            button_TestSync.UseVisualStyleBackColor = true;
            button_TestSync.Click += new System.EventHandler(button_TestSync_Click);
            //
            // groupBox_userData
            //
            groupBox_userData.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            groupBox_userData.Controls.Add(label7);
            groupBox_userData.Controls.Add(textBox_Domain);
            groupBox_userData.Controls.Add(label5);
            groupBox_userData.Controls.Add(textBox_Compary);
            groupBox_userData.Controls.Add(label4);
            groupBox_userData.Controls.Add(textBox_password);
            groupBox_userData.Controls.Add(label3);
            groupBox_userData.Controls.Add(textBox_username);
            groupBox_userData.Location = new Point(76, 99);
            groupBox_userData.Name = "groupBox_userData";
            groupBox_userData.Size = new Size(254, 131);
            groupBox_userData.TabIndex = 2;
            groupBox_userData.TabStop = false;
            groupBox_userData.Text = "Brugerinformationer";
            //
            // label7
            //
            label7.AutoSize = true;
            label7.Location = new Point(7, 89);
            label7.Name = "label7";
            label7.Size = new Size(42, 13);
            label7.TabIndex = 19;
            label7.Text = "Domain";
            //
            // textBox_Domain
            //
            textBox_Domain.Location = new Point(79, 89);
            textBox_Domain.Name = "textBox_Domain";
            textBox_Domain.ReadOnly = true;
            textBox_Domain.Size = new Size(169, 21);
            textBox_Domain.TabIndex = 18;
            //
            // label5
            //
            label5.AutoSize = true;
            label5.Location = new Point(6, 23);
            label5.Name = "label5";
            label5.Size = new Size(33, 13);
            label5.TabIndex = 5;
            label5.Text = "Firma";
            //
            // textBox_Compary
            //
            textBox_Compary.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            textBox_Compary.Location = new Point(79, 20);
            textBox_Compary.Name = "textBox_Compary";
            textBox_Compary.Size = new Size(169, 21);
            textBox_Compary.TabIndex = 15;
            //
            // label4
            //
            label4.AutoSize = true;
            label4.Location = new Point(6, 68);
            label4.Name = "label4";
            label4.Size = new Size(47, 13);
            label4.TabIndex = 3;
            label4.Text = "Kodeord";
            //
            // textBox_password
            //
            textBox_password.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            textBox_password.Location = new Point(79, 66);
            textBox_password.Name = "textBox_password";
            textBox_password.PasswordChar = '*';
            textBox_password.Size = new Size(169, 21);
            textBox_password.TabIndex = 17;
            //
            // label3
            //
            label3.AutoSize = true;
            label3.Location = new Point(6, 46);
            label3.Name = "label3";
            label3.Size = new Size(63, 13);
            label3.TabIndex = 1;
            label3.Text = "Brugernavn";
            //
            // textBox_username
            //
            textBox_username.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            textBox_username.Location = new Point(79, 43);
            textBox_username.Name = "textBox_username";
            textBox_username.Size = new Size(169, 21);
            textBox_username.TabIndex = 16;
            //
            // groupBox_Server
            //
            groupBox_Server.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            groupBox_Server.Controls.Add(checkBox_sLog);
            groupBox_Server.Controls.Add(textBox_serverport);
            groupBox_Server.Controls.Add(label2);
            groupBox_Server.Controls.Add(label1);
            groupBox_Server.Controls.Add(textBox_servernavn);
            groupBox_Server.Font = new Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            groupBox_Server.Location = new Point(76, 19);
            groupBox_Server.Name = "groupBox_Server";
            groupBox_Server.Size = new Size(362, 74);
            groupBox_Server.TabIndex = 1;
            groupBox_Server.TabStop = false;
            groupBox_Server.Text = "Serverinformationer";
            //
            // checkBox_sLog
            //
            checkBox_sLog.AutoSize = true;
            checkBox_sLog.Location = new Point(229, 43);
            checkBox_sLog.Name = "checkBox_sLog";
            checkBox_sLog.Size = new Size(116, 17);
            checkBox_sLog.TabIndex = 15;
            checkBox_sLog.Text = "Synkronisering Log";
            checkBox_sLog.UseVisualStyleBackColor = true;
            //
            // textBox_serverport
            //
            textBox_serverport.Location = new Point(79, 41);
            textBox_serverport.Name = "textBox_serverport";
            textBox_serverport.Size = new Size(59, 21);
            textBox_serverport.TabIndex = 14;
            //
            // label2
            //
            label2.AutoSize = true;
            label2.Location = new Point(6, 44);
            label2.Name = "label2";
            label2.Size = new Size(59, 13);
            label2.TabIndex = 2;
            label2.Text = "Serverport";
            //
            // label1
            //
            label1.AutoSize = true;
            label1.Location = new Point(6, 22);
            label1.Name = "label1";
            label1.Size = new Size(63, 13);
            label1.TabIndex = 1;
            label1.Text = "Servernavn";
            //
            // textBox_servernavn
            //
            textBox_servernavn.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            textBox_servernavn.Location = new Point(79, 19);
            textBox_servernavn.Name = "textBox_servernavn";
            textBox_servernavn.Size = new Size(277, 21);
            textBox_servernavn.TabIndex = 13;
            //
            // pictureBox3
            //
            pictureBox3.Image = OutlookAddins.Properties.Resources.sync;
            pictureBox3.InitialImage = OutlookAddins.Properties.Resources.sync;
            pictureBox3.Location = new Point(22, 20);
            pictureBox3.Name = "pictureBox3";
            pictureBox3.Size = new Size(48, 48);
            pictureBox3.SizeMode = PictureBoxSizeMode.StretchImage;
            pictureBox3.TabIndex = 0;
            pictureBox3.TabStop = false;
            //
            // openFileDialog
            //
            openFileDialog.DefaultExt = "*.ini";
            openFileDialog.Filter = "ini File|*.ini";
            openFileDialog.InitialDirectory = "C:\\";
            //
            // openFileDialog1
            //
            openFileDialog1.DefaultExt = "*.ini";
            openFileDialog1.FileName = "openFileDialog";
            openFileDialog1.Filter = "Ini files (*.ini)|*.ini";
            //
            // SettingsPost
            //
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(478, 624);
            Controls.Add(groupBox_Synkroniser);
            Controls.Add(button_Luk);
            Controls.Add(groupBox_Indstilinger);
            FormBorderStyle = FormBorderStyle.FixedSingle;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "SettingsPost";
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            Text = "Egenskaber Post";
            Activated += new System.EventHandler(settingsPost_Activated);
            FormClosing += new FormClosingEventHandler(settings_FormClosing);
            KeyDown += new KeyEventHandler(ActionKeyDown);
            groupBox_Indstilinger.ResumeLayout(false);
            groupBox_Indstilinger.PerformLayout();
            ((ISupportInitialize)(pictureBox1)).EndInit();
            groupBox_Synkroniser.ResumeLayout(false);
            groupBox_Synkroniser.PerformLayout();
            groupBox_tiddif.ResumeLayout(false);
            groupBox_tiddif.PerformLayout();
            groupBox2.ResumeLayout(false);
            groupBox2.PerformLayout();
            AutoSync.ResumeLayout(false);
            AutoSync.PerformLayout();
            groupBox1.ResumeLayout(false);
            groupBox_userData.ResumeLayout(false);
            groupBox_userData.PerformLayout();
            groupBox_Server.ResumeLayout(false);
            groupBox_Server.PerformLayout();
            ((ISupportInitialize)(pictureBox3)).EndInit();
            ResumeLayout(false);
        }
    }
}
