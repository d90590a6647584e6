/*
 * Stand-in for Outlook as the program that loads the add-in (the start; Outlook itself is not
 * rebuilt). It opens the in-memory Outlook of stubs/OfficeInterop on a store folder, creates the
 * add-in class with it, asks it for its ribbon object and loads the Explorer ribbon through
 * GetCustomUI, as Outlook does at start; opening an item loads the ribbon of its window type. Each
 * ribbon's XML is read and its callbacks are called by name, as Outlook does: onLoad with an
 * IRibbonUI, getLabel/getScreentip/getSupertip/getImage/getEnabled/getVisible for each control and
 * onAction with an IRibbonControl whose Context is the explorer or the item's inspector.
 *
 * OutlookHost.exe STORE [--user ADDRESS] [steps...]   steps run in order:
 *   --folder NAME          show the folder (Inbox, Drafts, Sent, Calendar) in the explorer
 *   --select N[,N...]      select the folder's items N (1-based) in the explorer
 *   --open N               open item N in an inspector (loads its ribbon: Mail.Read, Mail.Compose
 *                          for a draft, Appointment)
 *   --ribbon ID            print what GetCustomUI returns for ID
 *   --click CONTROL        click a ribbon control (onAction)
 *   --send / --save        Outlook's own Send / Save of the open item
 *   --answer BUTTON[:TEXT] answer for the next dialog: TEXT typed into its first text field,
 *                          then BUTTON pressed; a dialog with no answer left is cancelled
 *   --set FORM.CONTROL=VALUE / --press FORM.CONTROL   type into / press a control of a window
 *   --wait MS              wait MS after the step before it instead of 1.5 s
 * With steps that act, it prints what it sees after each one and exits after the last; without,
 * it shows its window until it is closed.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml.Linq;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.Outlook;
using OutlookAddins;
using Application = System.Windows.Forms.Application;

namespace OutlookHost
{
    public class RibbonControl : IRibbonControl
    {
        public string Id { get; set; }
        public object Context { get; set; }
    }

    /// <summary>One loaded ribbon: its XML, and the window (explorer or inspector) it belongs to.</summary>
    public class Ribbon : IRibbonUI
    {
        private static readonly XNamespace Ns = "http://schemas.microsoft.com/office/2009/07/customui";
        private readonly object callbacks;
        private readonly XDocument xml;
        private readonly Action<Ribbon> invalidated;

        public Ribbon(object callbacks, string customUI, object context, Action<Ribbon> invalidated)
        {
            this.callbacks = callbacks;
            Context = context;
            this.invalidated = invalidated;
            xml = XDocument.Parse(customUI);
            string onLoad = (string)xml.Root.Attribute("onLoad");
            if (onLoad != null)
                Call(onLoad, this);
        }

        /// <summary>The explorer, or the inspector last opened with this ribbon.</summary>
        public object Context { get; set; }

        public IEnumerable<XElement> Groups => xml.Descendants(Ns + "group");

        public IEnumerable<XElement> Controls(XElement group) => group.Descendants(Ns + "button");

        public bool Has(string id) => xml.Descendants(Ns + "button").Any(b => (string)b.Attribute("id") == id);

        public object Get(XElement element, string callback, object fixedValue = null)
        {
            string name = (string)element.Attribute(callback);
            return name == null ? fixedValue : Call(name, Control((string)element.Attribute("id")));
        }

        public string Label(XElement e) => (string)Get(e, "getLabel", (string)e.Attribute("label") ?? string.Empty);
        public bool Enabled(XElement e) => (bool)Get(e, "getEnabled", true);
        public bool Visible(XElement e) => (bool)Get(e, "getVisible", true);

        public void Click(string id)
        {
            XElement button = xml.Descendants(Ns + "button").First(b => (string)b.Attribute("id") == id);
            if (!Enabled(button))
            {
                Console.WriteLine("[host] " + id + " is disabled");
                return;
            }
            Call((string)button.Attribute("onAction"), Control(id));
        }

        public void Invalidate() => invalidated(this);

        private RibbonControl Control(string id) => new RibbonControl { Id = id, Context = Context };

        private object Call(string name, object argument) =>
            callbacks.GetType().GetMethod(name).Invoke(callbacks, new[] { argument });
    }

    public class HostWindow : Form
    {
        private readonly Microsoft.Office.Interop.Outlook.Application outlook;
        private readonly IRibbonExtensibility ribbonObject;
        private readonly Dictionary<string, Ribbon> ribbons = new Dictionary<string, Ribbon>();
        private Ribbon inspectorRibbon;
        private readonly Queue<string> answers = new Queue<string>();
        private readonly List<Form> answered = new List<Form>();
        private readonly Dictionary<string, string> printed = new Dictionary<string, string>();
        private readonly Queue<string[]> steps;
        private readonly FlowLayoutPanel ribbonPanel = new FlowLayoutPanel { Dock = DockStyle.Top, AutoSize = true };
        private readonly ListBox itemList = new ListBox { Dock = DockStyle.Fill, SelectionMode = SelectionMode.MultiExtended };
        private readonly System.Windows.Forms.Timer stepTimer = new System.Windows.Forms.Timer { Interval = 1500 };
        private readonly System.Windows.Forms.Timer dialogTimer = new System.Windows.Forms.Timer { Interval = 200 };
        private Inspector inspector;

        public HostWindow(Microsoft.Office.Interop.Outlook.Application outlook, Queue<string[]> steps)
        {
            this.outlook = outlook;
            this.steps = steps;
            Text = "Outlook (host)";
            ClientSize = new Size(800, 500);
            FlowLayoutPanel bar = new FlowLayoutPanel { Dock = DockStyle.Bottom, AutoSize = true };
            foreach (string name in new[] { "Inbox", "Drafts", "Sent", "Calendar" })
                bar.Controls.Add(Button(name, (s, e) => ShowFolder(name)));
            bar.Controls.Add(Button("Open", (s, e) => { if (itemList.SelectedIndex >= 0) Open(itemList.SelectedIndex + 1); }));
            bar.Controls.Add(Button("Send", (s, e) => Send()));
            bar.Controls.Add(Button("Save", (s, e) => Save()));
            Controls.Add(itemList);
            Controls.Add(ribbonPanel);
            Controls.Add(bar);
            itemList.SelectedIndexChanged += (s, e) => Select(itemList.SelectedIndices.Cast<int>().Select(i => i + 1));

            // Dialogs may already come while the add-in loads: the leading answers are for them.
            while (steps.Count > 0 && steps.Peek()[0] == "--answer")
                answers.Enqueue(steps.Dequeue()[1]);
            dialogTimer.Tick += (s, e) => AnswerDialogs();
            dialogTimer.Start();

            // What Outlook does when it loads the add-in.
            MEManagementEnterpriseAddIn addIn = new MEManagementEnterpriseAddIn(outlook);
            ribbonObject = addIn.CreateRibbonExtensibilityObject();
            Load("Microsoft.Outlook.Explorer", outlook.ActiveExplorer());
            ShowFolder("Inbox");
            stepTimer.Tick += (s, e) => NextStep();
            if (steps.Count > 0)
                stepTimer.Start();
        }

        private static Button Button(string text, EventHandler click)
        {
            Button button = new Button { Text = text, AutoSize = true };
            button.Click += click;
            return button;
        }

        /// <summary>
        /// Shows the ribbon of a window type; the first time, asks the add-in for it and loads it.
        /// </summary>
        private Ribbon Load(string ribbonId, object context)
        {
            if (!ribbons.ContainsKey(ribbonId))
            {
                string customUI = ribbonObject.GetCustomUI(ribbonId);
                Console.WriteLine("[host] GetCustomUI(" + ribbonId + "): " + (customUI == null ? "null" : "ribbon XML"));
                ribbons[ribbonId] = customUI == null ? null : new Ribbon(ribbonObject, customUI, context, r => BeginInvoke((MethodInvoker)(() => ShowRibbon(r, "invalidated"))));
            }
            Ribbon ribbon = ribbons[ribbonId];
            if (ribbon != null)
            {
                ribbon.Context = context;
                ShowRibbon(ribbon, "shown");
            }
            return ribbon;
        }

        /// <summary>Asks the ribbon's getters again, prints the answers and redraws its buttons.</summary>
        private void ShowRibbon(Ribbon ribbon, string why)
        {
            Console.WriteLine("[ribbon " + why + "]");
            Hide(ribbon);
            foreach (XElement group in ribbon.Groups)
            {
                bool visible = ribbon.Visible(group);
                Console.WriteLine("  group " + group.Attribute("id").Value + (visible ? "" : " (hidden)"));
                FlowLayoutPanel box = new FlowLayoutPanel { AutoSize = true, Tag = ribbon, Visible = visible, BorderStyle = BorderStyle.FixedSingle };
                foreach (XElement control in ribbon.Controls(group))
                {
                    string id = control.Attribute("id").Value;
                    string label = ribbon.Label(control);
                    bool enabled = ribbon.Enabled(control);
                    Image image = (Image)ribbon.Get(control, "getImage");
                    string tip = (string)ribbon.Get(control, "getScreentip", string.Empty);
                    string supertip = (string)ribbon.Get(control, "getSupertip", string.Empty);
                    Console.WriteLine("    " + id + ": \"" + label + "\" enabled=" + enabled + (image == null ? "" : " image") +
                        (tip.Length > 0 ? " tip=\"" + tip + "\"" : "") + (supertip.Length > 0 ? " supertip=\"" + supertip + "\"" : ""));
                    Button button = Button(label.Length > 0 ? label : id, (s, e) => Click(id));
                    button.Enabled = enabled;
                    button.Image = image;
                    button.TextImageRelation = TextImageRelation.ImageAboveText;
                    box.Controls.Add(button);
                }
                ribbonPanel.Controls.Add(box);
            }
        }

        private void Hide(Ribbon ribbon)
        {
            foreach (Control old in ribbonPanel.Controls.Cast<Control>().Where(c => c.Tag == ribbon).ToList())
                ribbonPanel.Controls.Remove(old);
        }

        private MAPIFolder Folder => outlook.ActiveExplorer().CurrentFolder;

        private MAPIFolder FolderOf(string name) => outlook.Session.GetDefaultFolder(
            (OlDefaultFolders)Enum.Parse(typeof(OlDefaultFolders), "olFolder" + (name == "Sent" ? "SentMail" : name)));

        private object Item(int number) => Folder.Items.Cast<object>().ElementAt(number - 1);

        private void ShowFolder(string name)
        {
            outlook.ActiveExplorer().CurrentFolder = FolderOf(name);
            outlook.ActiveExplorer().Selection.Clear();
            itemList.Items.Clear();
            foreach (object item in Folder.Items)
                itemList.Items.Add(Describe(item));
        }

        private void Select(IEnumerable<int> numbers)
        {
            outlook.ActiveExplorer().Selection.Clear();
            outlook.ActiveExplorer().Selection.AddRange(numbers.Select(Item));
        }

        private void Open(int number)
        {
            object item = Item(number);
            inspector = outlook.Inspectors.Add(item);
            Hide(inspectorRibbon);
            inspectorRibbon = Load(item is AppointmentItem ? "Microsoft.Outlook.Appointment"
                : Folder.Name == "Drafts" ? "Microsoft.Outlook.Mail.Compose" : "Microsoft.Outlook.Mail.Read", inspector);
        }

        private void Click(string id)
        {
            Ribbon ribbon = new[] { inspectorRibbon, ribbons["Microsoft.Outlook.Explorer"] }.FirstOrDefault(r => r != null && r.Has(id));
            if (ribbon == null)
                Console.WriteLine("[host] no control " + id);
            else
            {
                try { ribbon.Click(id); }
                catch (TargetInvocationException ex) { Console.WriteLine("[host] " + id + ": " + ex.InnerException); }
            }
        }

        private void Send()
        {
            try { ((MailItem)inspector.CurrentItem).Send(); }
            catch (System.Exception ex) { Console.WriteLine("[host] send: " + ex.Message); }
        }

        private void Save()
        {
            dynamic item = inspector.CurrentItem;
            item.Save();
        }

        private void NextStep()
        {
            stepTimer.Stop();
            stepTimer.Interval = 1500;
            if (steps.Count == 0)
            {
                PrintState();
                Environment.Exit(0);
            }
            string[] step = steps.Dequeue();
            string value = step.Length > 1 ? step[1] : null;
            if (step[0] != "--answer")
            {
                PrintState();
                Console.WriteLine("[step] " + string.Join(" ", step));
            }
            switch (step[0])
            {
                case "--folder": ShowFolder(value); break;
                case "--select": Select(value.Split(',').Select(int.Parse)); break;
                case "--open": Open(int.Parse(value)); break;
                case "--ribbon": Console.WriteLine(ribbonObject.GetCustomUI(value) ?? "null"); break;
                case "--click": Click(value); break;
                case "--send": Send(); break;
                case "--save": Save(); break;
                case "--answer": answers.Enqueue(value); stepTimer.Interval = 1; break;
                case "--set": WithControl(value.Substring(0, value.IndexOf('=')), c => Set(c, value.Substring(value.IndexOf('=') + 1))); break;
                case "--press": WithControl(value, c => ((Button)c).PerformClick()); break;
            }
            if (steps.Count > 0 && steps.Peek()[0] == "--wait")
                stepTimer.Interval = int.Parse(steps.Dequeue()[1]);
            stepTimer.Start();
        }

        private static void Set(Control control, string value)
        {
            if (control is CheckBox box)
                box.Checked = bool.Parse(value);
            else
                control.Text = value;
        }

        private static IEnumerable<Form> Windows() => Application.OpenForms.Cast<Form>().Where(f => !(f is HostWindow)).ToList();

        private static void WithControl(string path, Action<Control> action)
        {
            string[] names = path.Split(new[] { '.' }, 2);
            Form form = Windows().FirstOrDefault(f => f.Name == names[0]);
            Control control = form?.Controls.Find(names[1], true).FirstOrDefault();
            if (control == null)
                Console.WriteLine("[host] no control " + path);
            else
                form.Invoke((MethodInvoker)(() => action(control)));
        }

        /// <summary>
        /// Answers the dialogs the add-in shows (message boxes, file dialogs) with the queued
        /// answers, so a scripted run never waits on one.
        /// </summary>
        private void AnswerDialogs()
        {
            answered.RemoveAll(f => !f.Visible);
            foreach (Form dialog in Windows().Where(f => f.Modal && f.Visible && !answered.Contains(f)))
            {
                answered.Add(dialog);
                string answer = answers.Count > 0 ? answers.Dequeue() : "Cancel";
                object message = dialog.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance)?.GetValue(dialog);
                Console.WriteLine("[dialog] \"" + dialog.Text + "\" " + (message ?? Texts(dialog, c => c is Label)) + " -> " + answer);
                string[] parts = answer.Split(new[] { ':' }, 2);
                dialog.BeginInvoke((MethodInvoker)(() =>
                {
                    // Mono lays out the owner when the dialog is finalized, which fails at exit.
                    dialog.Owner = null;
                    Control field = All(dialog).FirstOrDefault(c => c is TextBox || (c as ComboBox)?.DropDownStyle == ComboBoxStyle.DropDown);
                    if (parts.Length > 1 && field != null)
                        field.Text = parts[1];
                    Button button = All(dialog).OfType<Button>().FirstOrDefault(b => b.Text.Replace("&", "") == parts[0]);
                    if (button != null)
                        button.PerformClick();
                    else
                        dialog.DialogResult = DialogResult.Cancel;
                }));
            }
        }

        private static IEnumerable<Control> All(Control parent) =>
            parent.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(All(c)));

        private static string Texts(Control parent, Func<Control, bool> which) =>
            string.Join(" ", All(parent).Where(c => c.Visible && which(c) && c.Text.Length > 0)
                .Select(c => c is CheckBox box ? c.Name + "=" + box.Checked : (c is Label ? "" : c.Name + "=") + "\"" + c.Text.Replace("\n", " ") + "\""));

        private void PrintState()
        {
            foreach (string name in new[] { "Inbox", "Drafts", "Sent", "Calendar" })
            {
                string items = string.Join(" | ", FolderOf(name).Items.Cast<object>().Select(Describe));
                if (!printed.TryGetValue(name, out string before) || before != items)
                    Console.WriteLine("[" + name + "] " + items);
                printed[name] = items;
            }
            foreach (Form window in Windows().Where(f => f.Visible))
                Console.WriteLine("[window " + window.Name + "] \"" + window.Text + "\" " + Texts(window, c => c is TextBox || c is ComboBox || c is CheckBox || c is Label));
        }

        private static string Describe(object item)
        {
            if (item is MailItem mail)
                return mail.Subject + (mail.Attachments.Count > 0 ? " (" + mail.Attachments.Count + " attachments)" : "");
            AppointmentItem appointment = (AppointmentItem)item;
            return appointment.Subject + " " + appointment.Start.ToString("yyyy-MM-dd HH:mm") +
                (string.IsNullOrEmpty(appointment.Categories) ? "" : " [" + appointment.Categories + "]");
        }

        [STAThread]
        public static void Main(string[] args)
        {
            // Outlook calls the add-in through COM, without a Windows Forms synchronization context.
            WindowsFormsSynchronizationContext.AutoInstall = false;
            string user = "user@localhost";
            Queue<string[]> steps = new Queue<string[]>();
            for (int i = 1; i < args.Length; i++)
            {
                bool hasValue = args[i] != "--send" && args[i] != "--save";
                if (args[i] == "--user")
                    user = args[++i];
                else
                    steps.Enqueue(hasValue ? new[] { args[i], args[++i] } : new[] { args[i] });
            }
            Application.Run(new HostWindow(new Microsoft.Office.Interop.Outlook.Application(args[0], user), steps));
        }
    }
}
