/*
 * The question LogicSynkronisering asks when an appointment changed on one side, or is missing on
 * the other: it shows the items (subject, document, type, times, priority) and answers Yes (the
 * first text: update or delete) or No (the second text: keep the other version, or create the item
 * again); closed without a choice it answers Cancel and the sync leaves the item as it is.
 */
using Dorvero.Core.Config;
using Dorvero.Core.Config.Settings;
using Dorvero.Core.MivaTra.Library;
using Dorvero.Office.Extension.Outlook.Library;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Dorvero.Outlook.Synkronisering.Framework
{
    public class Dialog : Form
    {
        private static Userlabels Labels => LogicConfig.GetInstance().UserTextLabels;

        /// <summary>Changed last in Outlook: Yes updates DORVERO, No keeps DORVERO's version.</summary>
        public Dialog(OutlookAppointmentItem outlookItem, DorveroItem dorveroItem)
            : this(Labels.dialogForm_1_ActionLabel, Labels.dialogForm_1_ConfirmText_outlook, Labels.dialogForm_1_CancelText_outlook,
                   Outlook(outlookItem), Dorvero(dorveroItem))
        {
        }

        /// <summary>Changed last in DORVERO: Yes updates Outlook, No keeps Outlook's version.</summary>
        public Dialog(DorveroItem dorveroItem, OutlookAppointmentItem outlookItem)
            : this(Labels.dialogForm_1_ActionLabel, Labels.dialogForm_1_ConfirmText_dorvero, Labels.dialogForm_1_CancelText_dorvero,
                   Dorvero(dorveroItem), Outlook(outlookItem))
        {
        }

        /// <summary>The document is closed in DORVERO: Yes deletes the appointment, No files it as a new document.</summary>
        public Dialog(OutlookAppointmentItem outlookItem)
            : this(Labels.dialogForm_2_ActionLabel, Labels.dialogForm_2_ConfirmText, Labels.dialogForm_2_CancelText, Outlook(outlookItem))
        {
        }

        /// <summary>The appointment is gone from Outlook: Yes closes the document, No creates the appointment again.</summary>
        public Dialog(DorveroItem dorveroItem)
            : this(Labels.dialogForm_3_ActionLabel, Labels.dialogForm_3_ConfirmText, Labels.dialogForm_3_CancelText, Dorvero(dorveroItem))
        {
        }

        private Dialog(string action, string confirm, string cancel, params string[][] items)
        {
            Userlabels labels = Labels;
            string[] names = { labels.dialogForm_Subject, labels.dialogForm_document, labels.dialogForm_documenttype,
                               labels.dialogForm_start, labels.dialogForm_end, labels.dialogForm_priority };
            FlowLayoutPanel page = new FlowLayoutPanel { AutoSize = true, FlowDirection = FlowDirection.TopDown, WrapContents = false, Padding = new Padding(8) };
            page.Controls.Add(new Label { Text = action, AutoSize = true, Font = new Font(Font, FontStyle.Bold) });
            TableLayoutPanel table = new TableLayoutPanel { AutoSize = true, ColumnCount = items.Length + 1 };
            for (int row = 0; row < names.Length; row++)
            {
                table.Controls.Add(new Label { Text = names[row], AutoSize = true }, 0, row);
                for (int column = 0; column < items.Length; column++)
                {
                    table.Controls.Add(new Label { Text = items[column][row], AutoSize = true, MaximumSize = new Size(260, 0) }, column + 1, row);
                }
            }
            page.Controls.Add(table);
            FlowLayoutPanel buttons = new FlowLayoutPanel { AutoSize = true, WrapContents = false };
            Button buttonYes = new Button { Name = "buttonYes", Text = confirm, AutoSize = true, DialogResult = DialogResult.Yes };
            Button buttonNo = new Button { Name = "buttonNo", Text = cancel, AutoSize = true, DialogResult = DialogResult.No };
            buttons.Controls.Add(buttonYes);
            buttons.Controls.Add(buttonNo);
            page.Controls.Add(buttons);
            Controls.Add(page);
            Name = "Dialog";
            Text = action;
            ClientSize = page.PreferredSize;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            TopMost = true;
            StartPosition = FormStartPosition.CenterScreen;
        }

        private static string[] Outlook(OutlookAppointmentItem item)
        {
            return new[] { item.Subject, "Outlook " + item.Reference, item.CategorieName, Time(item.Start), Time(item.End), item.DialogImportance };
        }

        private static string[] Dorvero(DorveroItem item)
        {
            return new[] { item.Subject, "DORVERO " + item.DocumentId, item.CategorieName, Time(item.Start), Time(item.End), item.DialogImportance };
        }

        private static string Time(DateTime time)
        {
            return time == DateTime.MinValue ? string.Empty : time.ToString("g");
        }
    }
}
