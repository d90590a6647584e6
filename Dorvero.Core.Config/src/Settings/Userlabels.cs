/*
 * Holds the display texts for forms, buttons, screen tips and dialogs as string properties, and
 * reads them from an XML file with XmlSerializer in Load. Every property carries Description,
 * Category and DefaultValue attributes: Description and Category group the entries for a property
 * grid, while DefaultValue only records a reference text and never fills the property.
 * XmlSerializer maps each public property to a child element of the same name under a Userlabels
 * root. So the XML file decides which texts are set, and any element it lacks leaves that property
 * null.
 */
using System.ComponentModel;
using System.IO;
using System.Xml.Serialization;

namespace Dorvero.Core.Config.Settings
{
    /// <summary>
    /// There is no constructor and there are no initializers, so a new instance has every label
    /// null; the default texts in the attributes become values only if a caller copies them in, for
    /// example from DefaultValueAttribute.Value. If an instance is ever serialized, XmlSerializer
    /// skips any property whose value equals its DefaultValue, so a file written from an instance
    /// holding the default texts would omit those elements.
    /// </summary>
    public class Userlabels
    {
        #region Form Indstilinger
        /// <summary>
        /// Property names double as XML element names, so renaming any property here makes existing
        /// label files stop filling it, and it reads as null after Load.
        /// </summary>
        [Description("SettingHeader"), Category("Labels"), DefaultValue("Post properties")]
        public string SettingHeader { get; set; }

        [Description("groupBox_Indstilinger"), Category("Labels"), DefaultValue("Settings for the export of e-mails")]
        public string groupBox_Indstilinger { get; set; }

        [Description("button_exportPath"), Category("Labels"), DefaultValue("Browse")]
        public string button_exportPath { get; set; }

        [Description("checkBox_EditMail"), Category("Labels"), DefaultValue("Auto Update [DORVERO] in the subject of E-mail export")]
        public string checkBox_EditMail { get; set; }

        [Description("checkBox_Vidersend"), Category("Labels"), DefaultValue("Forward Email to Followup")]
        public string checkBox_Vidersend { get; set; }

        [Description("checkBox_Editenma"), Category("Labels"), DefaultValue("Can add text to the subject line")]
        public string checkBox_Editenma { get; set; }

        [Description("groupBox_Synkroniser"), Category("Labels"), DefaultValue("Settings for synchronization")]
        public string groupBox_Synkroniser { get; set; }

        [Description("groupBox_Server"), Category("Labels"), DefaultValue("server Information")]
        public string groupBox_Server { get; set; }

        [Description("checkBox_sLog"), Category("Labels"), DefaultValue("Synchronization Log")]
        public string checkBox_sLog { get; set; }

        [Description("groupBox_userData"), Category("Labels"), DefaultValue("User Information")]
        public string groupBox_userData { get; set; }

        /// <summary>
        /// The numbered labels are declared out of order, with label6 and label8 further down.
        /// XmlSerializer writes elements in declaration order, but reading does not depend on the
        /// order in the file.
        /// </summary>
        [Description("label1"), Category("Labels"), DefaultValue("Host Name")]
        public string label1 { get; set; }

        [Description("label2"), Category("Labels"), DefaultValue("Host Post")]
        public string label2 { get; set; }

        [Description("label3"), Category("Labels"), DefaultValue("User name")]
        public string label3 { get; set; }

        [Description("label4"), Category("Labels"), DefaultValue("Password")]
        public string label4 { get; set; }

        [Description("label5"), Category("Labels"), DefaultValue("Company")]
        public string label5 { get; set; }

        [Description("label7"), Category("Labels"), DefaultValue("Domain")]
        public string label7 { get; set; }

        [Description("groupBox2"), Category("Labels"), DefaultValue("Dorvero INI File")]
        public string groupBox2 { get; set; }

        [Description("button_savePath"), Category("Labels"), DefaultValue("Browse")]
        public string button_savePath { get; set; }

        [Description("groupBox_tiddif"), Category("Labels"), DefaultValue("The time difference")]
        public string groupBox_tiddif { get; set; }

        [Description("label8"), Category("Labels"), DefaultValue("In seconds")]
        public string label8 { get; set; }

        [Description("AutoSync"), Category("Labels"), DefaultValue("automatic synchronization")]
        public string AutoSync { get; set; }

        [Description("label6"), Category("Labels"), DefaultValue("Interval (Time) in minutes [0 = disable]")]
        public string label6 { get; set; }

        [Description("checkBox_SyncVedStart"), Category("Labels"), DefaultValue("Synchronisation Outlook Start")]
        public string checkBox_SyncVedStart { get; set; }

        [Description("checkBox_displaySwop"), Category("Labels"), DefaultValue("Synchronization without user interaction.")]
        public string checkBox_displaySwop { get; set; }

        [Description("checkBox_Slave"), Category("Labels"), DefaultValue("Slave (Update not dorvero)")]
        public string checkBox_Slave { get; set; }

        [Description("button_Luk"), Category("Labels"), DefaultValue("Close")]
        public string button_Luk { get; set; }

        #endregion

        #region Form read mode

        /// <summary>
        /// Title and message pairs such as aitem_Write_Title and aitem_Write_Message are separate
        /// properties. A label file must supply both for a box to get both a caption and a body,
        /// because either one left out stays null.
        /// </summary>
        [Description("button_DokumentType"), Category("Labels"), DefaultValue("document type")]
        public string button_DokumentType { get; set; }

        [Description("aitem_Write_Title"), Category("Labels"), DefaultValue("Save document")]
        public string aitem_Write_Title { get; set; }
        [Description("aitem_Write_Message"), Category("Labels"), DefaultValue("Are you sure you want to save this document without adding a category?")]
        public string aitem_Write_Message { get; set; }
        [Description("Application_ItemSend"), Category("Labels"), DefaultValue("Will you continue to send this E-mail away without saving a copy in the DORVERO?")]
        public string Application_ItemSend { get; set; }
        [Description("OnsynkroniseringButtonTitle"), Category("Labels"), DefaultValue("Synchronize")]
        public string OnsynkroniseringButtonTitle { get; set; }
        [Description("OnsynkroniseringButtonMessage"), Category("Labels"), DefaultValue("Synchronization in runing, Cancel the job?")]
        public string OnsynkroniseringButtonMessage { get; set; }
        [Description("ScreentipbuttonExport"), Category("Labels"), DefaultValue("Save E-mail with follow up")]
        public string ScreentipbuttonExport { get; set; }
        [Description("ScreentipbuttonSave"), Category("Labels"), DefaultValue("Save Attachments")]
        public string ScreentipbuttonSave { get; set; }
        [Description("ScreentipbuttonOther"), Category("Labels"), DefaultValue("Save E-mail with or without follow up")]
        public string ScreentipbuttonOther { get; set; }
        [Description("Screentipbutton_sendgem"), Category("Labels"), DefaultValue("Save & Send E-Mail")]
        public string Screentipbutton_sendgem { get; set; }
        [Description("Screentipbutton_sendogopf"), Category("Labels"), DefaultValue("Save & Send E-mail without follow-up")]
        public string Screentipbutton_sendogopf { get; set; }
        [Description("Screentipbutton_sync"), Category("Labels"), DefaultValue("Synchronize")]
        public string Screentipbutton_sync { get; set; }


        /// <summary>
        /// Each Label* entry repeats the default of the matching Screentip* entry, yet each is a
        /// separate element in the file, so changing a screen tip text leaves the matching button
        /// caption unchanged.
        /// </summary>
        [Description("LabelbuttonExport"), Category("Labels"), DefaultValue("Save E-mail with follow up")]
        public string LabelbuttonExport { get; set; }
        [Description("LabelbuttonSave"), Category("Labels"), DefaultValue("Save Attachments")]
        public string LabelbuttonSave { get; set; }
        [Description("LabelbuttonOther"), Category("Labels"), DefaultValue("Save E-mail with or without follow up")]
        public string LabelbuttonOther { get; set; }
        [Description("Labelbutton_sendgem"), Category("Labels"), DefaultValue("Save & Send E-Mail")]
        public string Labelbutton_sendgem { get; set; }
        [Description("Labelbutton_sendogopf"), Category("Labels"), DefaultValue("Save & Send E-mail without follow-up")]
        public string Labelbutton_sendogopf { get; set; }
        [Description("Labelbutton_sync"), Category("Labels"), DefaultValue("Synchronize")]
        public string Labelbutton_sync { get; set; }
        [Description("LabelAboutMEToolbar"), Category("Labels"), DefaultValue("About")]
        public string LabelAboutMEToolbar { get; set; }

        /// <summary>
        /// The Supertip entries have empty default text. Unless the label file supplies them, they
        /// remain null after Load rather than empty.
        /// </summary>
        [Description("SupertipbuttonExport"), Category("Labels"), DefaultValue("")]
        public string SupertipbuttonExport { get; set; }
        [Description("SupertipbuttonSave"), Category("Labels"), DefaultValue("")]
        public string SupertipbuttonSave { get; set; }
        [Description("SupertipbuttonOther"), Category("Labels"), DefaultValue("")]
        public string SupertipbuttonOther { get; set; }
        [Description("Supertipbutton_sendgem"), Category("Labels"), DefaultValue("")]
        public string Supertipbutton_sendgem { get; set; }
        [Description("Supertipbutton_sendogopf"), Category("Labels"), DefaultValue("")]
        public string Supertipbutton_sendogopf { get; set; }
        [Description("Supertipbutton_sync"), Category("Labels"), DefaultValue("")]
        public string Supertipbutton_sync { get; set; }

        #endregion

        /// <summary>
        /// The entries below sit outside both regions. Regions only fold code in the editor and
        /// have no effect on serialization or on the property grid.
        /// </summary>
        [Description("getEmpls_MessageBox"), Category("Labels"), DefaultValue("")]
        public string getEmpls_MessageBox { get; set; }

        [Description("findEmplLabel"), Category("Labels"), DefaultValue("")]
        public string findEmplLabel { get; set; }

        [Description("label_emne"), Category("Labels"), DefaultValue("")]
        public string label_emne { get; set; }

        [Description("buttonExpote_mail"), Category("Labels"), DefaultValue("")]
        public string buttonExpote_mail { get; set; }

        [Description("startSync_message1"), Category("Labels"), DefaultValue("")]
        public string startSync_message1 { get; set; }

        /// <summary>
        /// SaveUpdatedItem_0 to SaveUpdatedItem_6 are seven independent strings. Nothing here links
        /// them as a list, so a caller reaches each one by its exact property name.
        /// </summary>
        [Description("SaveUpdatedItem_0"), Category("Labels"), DefaultValue("")]
        public string SaveUpdatedItem_0 { get; set; }

        [Description("SaveUpdatedItem_1"), Category("Labels"), DefaultValue("")]
        public string SaveUpdatedItem_1 { get; set; }

        [Description("SaveUpdatedItem_2"), Category("Labels"), DefaultValue("")]
        public string SaveUpdatedItem_2 { get; set; }

        [Description("SaveUpdatedItem_3"), Category("Labels"), DefaultValue("")]
        public string SaveUpdatedItem_3 { get; set; }

        [Description("SaveUpdatedItem_4"), Category("Labels"), DefaultValue("")]
        public string SaveUpdatedItem_4 { get; set; }

        [Description("SaveUpdatedItem_5"), Category("Labels"), DefaultValue("")]
        public string SaveUpdatedItem_5 { get; set; }

        [Description("SaveUpdatedItem_6"), Category("Labels"), DefaultValue("")]
        public string SaveUpdatedItem_6 { get; set; }

        [Description("dialogForm_KeppOrigianl"), Category("Labels"), DefaultValue("")]
        public string dialogForm_KeppOrigianl { get; set; }

        [Description("dialogForm_Subject"), Category("Labels"), DefaultValue("Subject:")]
        public string dialogForm_Subject { get; set; }

        [Description("dialogForm_document"), Category("Labels"), DefaultValue("Document:")]
        public string dialogForm_document { get; set; }

        [Description("dialogForm_documenttype"), Category("Labels"), DefaultValue("Documenttype:")]
        public string dialogForm_documenttype { get; set; }

        [Description("dialogForm_start"), Category("Labels"), DefaultValue("Start:")]
        public string dialogForm_start { get; set; }

        [Description("dialogForm_end"), Category("Labels"), DefaultValue("End:")]
        public string dialogForm_end { get; set; }

        [Description("dialogForm_priority"), Category("Labels"), DefaultValue("Prioritet:")]
        public string dialogForm_priority { get; set; }

        /// <summary>
        /// The dialogForm_N groups each hold an action label plus confirm and cancel texts. Group 1
        /// splits its texts three ways with the _dorvero, _outlook and _else suffixes, while groups
        /// 2 to 4 have a single confirm and cancel pair.
        /// </summary>
        [Description("dialogForm_4_ActionLabel"), Category("Labels"), DefaultValue("Updated Information")]
        public string dialogForm_4_ActionLabel { get; set; }

        [Description("dialogForm_4_CancelText"), Category("Labels"), DefaultValue("")]
        public string dialogForm_4_CancelText { get; set; }

        [Description("dialogForm_4_ConfirmText"), Category("Labels"), DefaultValue("Edit the event in Outlook")]
        public string dialogForm_4_ConfirmText { get; set; }

        [Description("dialogForm_3_ActionLabel"), Category("Labels"), DefaultValue("Delete event")]
        public string dialogForm_3_ActionLabel { get; set; }

        [Description("dialogForm_3_CancelText"), Category("Labels"), DefaultValue("")]
        public string dialogForm_3_CancelText { get; set; }

        [Description("dialogForm_3_ConfirmText"), Category("Labels"), DefaultValue("Delete the event in DORVERO.")]
        public string dialogForm_3_ConfirmText { get; set; }

        [Description("dialogForm_1_ActionLabel"), Category("Labels"), DefaultValue("Amended event")]
        public string dialogForm_1_ActionLabel { get; set; }

        [Description("dialogForm_1_CancelText_dorvero"), DefaultValue(""), Category("Labels")]
        public string dialogForm_1_CancelText_dorvero { get; set; }

        [Description("dialogForm_1_ConfirmText_dorvero"), DefaultValue("The event was amended in DORVERO will update Outlook"), Category("Labels")]
        public string dialogForm_1_ConfirmText_dorvero { get; set; }

        [Description("dialogForm_1_CancelText_outlook"), DefaultValue(""), Category("Labels")]
        public string dialogForm_1_CancelText_outlook { get; set; }

        [Description("dialogForm_1_ConfirmText_outlook"), DefaultValue(""), Category("Labels")]
        public string dialogForm_1_ConfirmText_outlook { get; set; }

        [Description("dialogForm_1_CancelText_else"), DefaultValue("The event is modified in Outlook, update the DORVERO?"), Category("Labels")]
        public string dialogForm_1_CancelText_else { get; set; }

        [Description("dialogForm_1_ConfirmText_else"), DefaultValue("The event was amended in DORVERO, update Outlook?"), Category("Labels")]
        public string dialogForm_1_ConfirmText_else { get; set; }

        [Description("dialogForm_2_ActionLabel"), DefaultValue("Delete event"), Category("Labels")]
        public string dialogForm_2_ActionLabel { get; set; }

        [Description("dialogForm_2_CancelText"), DefaultValue(""), Category("Labels")]
        public string dialogForm_2_CancelText { get; set; }

        [Description("dialogForm_2_ConfirmText"), DefaultValue("Delete the event in Outlook"), Category("Labels")]
        public string dialogForm_2_ConfirmText { get; set; }

        /// <summary>
        /// These names must appear in the label file spelled exactly as here, because the element
        /// name must match the property name character for character.
        /// </summary>
        [Description("ErrorWriteingFileTitle"), DefaultValue("Save File"), Category("Labels")]
        public string ErrorWriteingFileTitle { get; set; }

        [Description("ErrorWriteingFileMessage"), DefaultValue("There was a problem with trying to save the file, will you try again?"), Category("Labels")]
        public string ErrorWriteingFileMessage { get; set; }

        /// <summary>
        /// The \n escape puts a real newline character into the default text, so the string holds
        /// two lines.
        /// </summary>
        [Description("gensendEmailAgain_label"), DefaultValue("has previously been saved.\nDo you want to save this e-mail again?"), Category("Labels")]
        public string gensendEmailAgain_label { get; set; }

        [Description("saveEmail"), DefaultValue("Save Email"), Category("Labels")]
        public string saveEmail { get; set; }

        /// <summary>
        /// Builds an XmlSerializer for Userlabels and reads the file through a StreamReader, which
        /// the using block closes even when Deserialize throws. Unlike pwdSettings.Load there is no
        /// catch. A missing file raises FileNotFoundException, and malformed XML or a root element
        /// other than Userlabels raises InvalidOperationException to the caller. So the as cast
        /// never turns a wrong document into a quiet null.
        /// </summary>
        public static Userlabels Load(string filename)
        {
            // The serializer is built from the public read/write properties, so every string
            // property above maps to an element of the same name.
            System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(typeof(Userlabels));

            using (System.IO.StreamReader reader = new System.IO.StreamReader(filename))
            {
                // Strings come back exactly as stored. An empty element sets its label to an empty
                // string rather than leaving it null, and elements matching no property are
                // skipped without error.
                return serializer.Deserialize(reader) as Userlabels;
            }
        }
    }
}
