/*
 * Lets the user pick a colleague and forward the current mail item to them. On load, the form
 * applies the configured labels, shows the subject editor if the user config allows it, and awaits
 * RequestEmployeeList. That method reuses an already loaded session or logs in with stored
 * credentials, then fetches employees on a worker thread. Each "loaded" signal goes through
 * OnEmployeeListLoaded to PopulateDropDownList, which fills the combo box. The two TextChanged
 * handlers keep EmployeeText and SubjectText current, and Enter or the button passes them to
 * Export. Export resolves the address, calls ExportAndForwardMailItem and closes the form.
 */
namespace Framework
{
	using System;
	using System.Drawing;
	using System.Data;
	using System.Windows.Forms;
	using Microsoft.Office.Interop.Outlook;
	using Dorvero.Core.Config;
	using DorveroOutlook = Microsoft.Office.Interop.Outlook;
	using core = Dorvero.Core;
	using constants = Dorvero.Core.Constants;
	using mivaTra = Dorvero.Core.MivaTra;
	using dorveroParameter = Dorvero.Core.MivaTra.DorveroParameter;
	using session = Dorvero.Core.Session;
	using comunication = Dorvero.Core.Communication;
	using debugging = Dorvero.Core.Debugging;
	using library = Dorvero.Core.MivaTra.Library;
	using System.Threading.Tasks;
    using Dorvero.Office.Extension.Outlook;

	public partial class FindEmployee : Form
    {
		/// <summary>
		/// Raised with null args whenever employees become available, whether cached, fetched or
		/// reported one by one.
		/// </summary>
		public event EventHandler<EventArgs> EmployeeListLoaded;
		protected virtual void OnEmployeeListLoaded(EventArgs e)
		{
			var handler = this.EmployeeListLoaded;
			if (handler != null)
				handler(this, e);
		}

		private LogicConfig ConfigLogic;
		private session.LogicSession SessionLogic;
		private comunication.CommunicationLogic SocketLogic;
		private debugging.Log debugLog;
		/// <summary>
		/// Backing rows for the combo box. ID holds the index into the active session's Employees
		/// list, not an employee id.
		/// </summary>
		private DataTable table;
		private string SubjectText;
		private string EmployeeText;
		private LogicOutlookExtension _logicOutlook;
		private DorveroOutlook.MailItem outlookItem;

		public Dorvero.Office.Extension.Outlook.LogicOutlookExtension LogicOutlook
		{
			get { return this._logicOutlook; }
		}

		public FindEmployee(Dorvero.Office.Extension.Outlook.LogicOutlookExtension logicOutlook, DorveroOutlook.MailItem item)
        {
			ConfigLogic = LogicConfig.GetInstance();
			SessionLogic = session.LogicSession.GetInstance();
			SocketLogic = comunication.CommunicationLogic.GetInstance();
			debugLog = debugging.Log.GetInstance();
			this.table = new DataTable();

			_logicOutlook = logicOutlook ?? throw new ArgumentNullException("LogicOutlookExtension");
			this.outlookItem = item;
			InitializeComponent();

			// init table
			this.table.Columns.Add("ID", typeof(int));
			this.table.Columns.Add("Display", typeof(string));
			EmployeeListLoaded += FindEmployee_EmployeeListLoaded;
			this.FormClosed += (s, ev) => { var employees = SessionLogic.Prioritys.Aktiv?.Employees; if (employees != null) employees.EmployeeLoaded -= Employees_EmployeeLoaded; };
		}

		public async Task RequestEmployeeList()
		{
			// Fast path: a session that already has employees fills the list at once, with no
			// server switch and no login.
			if (SessionLogic.Prioritys.Aktiv?.Employees != null && SessionLogic.Prioritys.Aktiv.Employees.Count > 0)
			{
				OnEmployeeListLoaded(null);
				return;
			}

			SocketLogic.ChangeServer(ConfigLogic.OutlookConfig.HostServer, false);
			// If no session with this GUID can be made active, a new login runs and its result is
			// stored under the same GUID.
			SessionLogic.Prioritys.SetAktivByGuid("244d8f85-bf6b-48cd-9491-a056fc98dcd0");
			if (SessionLogic.Prioritys.Aktiv == null || SessionLogic.Prioritys.Aktiv.GuidString != "244d8f85-bf6b-48cd-9491-a056fc98dcd0")
			{
				mivaTra.LogicMivaTra logicMivaTra = new mivaTra.LogicMivaTra();
				var login = logicMivaTra.InitLogin();

				// Only login form numbers 964 and 967 are filled in from the stored config, and
				// the password is decrypted first. Any other form ends the method without loading
				// employees.
				if (login.AktivUnit.Form.Number == 964)
				{
					login.AktivUnit.Fields.UpdateField(17, 24, ConfigLogic.UserConfig.DorveroCompary);
					login.AktivUnit.Fields.UpdateField(18, 24, constants.Library.Cryption.Decrypt(ConfigLogic.ProfileConfig.DorveroPassword));
					login.AktivUnit.Fields.UpdateField(19, 24, ConfigLogic.ProfileConfig.DorveroUsername);
				}
				else if (login.AktivUnit.Form.Number == 967)
				{
					login.AktivUnit.Fields.UpdateField(17, 24, ConfigLogic.UserConfig.DorveroCompary);
					login.AktivUnit.Fields.UpdateField(18, 24, constants.Library.Cryption.Decrypt(ConfigLogic.ProfileConfig.DorveroPassword));
				}
				else
				{
					return;
				}

				logicMivaTra.Parameter = logicMivaTra.Submit(login, library.SumbitType.Update, "TForm2", false, null);
				// A null result is logged and the connection closed. An error result throws, and
				// FindEmployee_LoadAsync catches and logs it.
				if (logicMivaTra.Parameter == null)
				{
					debugLog.Message("Synkronisering Fail DorveroLogin");
					SocketLogic.Close();
					return;
				}
				else if (logicMivaTra.Parameter.HasError)
				{
					throw new mivaTra.MivaTraException(logicMivaTra.Parameter.FirstErrorMessage);
				}

				SessionLogic.CreatePriority(
					ConfigLogic.OutlookConfig.HostServer,
					logicMivaTra.Parameter,
                    new dorveroParameter.Library.KeyAccount(login.UserName, login.Password),
					"244d8f85-bf6b-48cd-9491-a056fc98dcd0"
					);
			}

			SessionLogic.Prioritys.Aktiv.Employees.EmployeeLoaded += Employees_EmployeeLoaded;
			// The fetch runs off the UI thread. The continuation after the await resumes on the
			// form's context, so the final event is raised there.
			await Task.Run(() =>
			{
				SessionLogic.Prioritys.Aktiv.Employees.GetAndAddEmployee();
			});

			OnEmployeeListLoaded(null);
		}

		private void Employees_EmployeeLoaded(object sender, EventArgs e)
		{
			// EmployeeLoaded can arrive from the worker thread, so it is marshalled to the UI
			// thread before the combo box is touched.
			if (this.InvokeRequired)
			{
				this.Invoke((MethodInvoker)delegate
				{
					Employees_EmployeeLoaded(sender, e);
				});
				return;
			}

			OnEmployeeListLoaded(null);
		}

		private void PopulateDropDownList()
		{
			debugLog.Message("PopulateDropDownList Initials: " + SessionLogic.Prioritys.Aktiv.Parameter.KeyAccount.UserId);

			string EmployeeComboBoxSelected = String.Empty;
			this.table.Rows.Clear();
			for (int i = 0; i < SessionLogic.Prioritys.Aktiv.Employees.Count; i++)
            {
				library.Employee employee = SessionLogic.Prioritys.Aktiv.Employees[i];

				// Only employees whose Email has an "@" after its first character are listed.
				if (employee.Email.IndexOf ("@") > 0)
					{
					this.table.Rows.Add(new object[] { i, employee.Initials + " - " + employee.Name });

					// The user's own entry is preselected if its Initials contain the session
					// UserId. When several match, the last one wins.
					if (employee.Initials.IndexOf( SessionLogic.Prioritys.Aktiv.KeyAccount.UserId) >= 0)
                    {
						EmployeeComboBoxSelected = employee.Initials + " - " + employee.Name;
                    }
				}
			}

			EmployeeComboBox.DataSource = this.table;
			EmployeeComboBox.ValueMember = "ID";
			EmployeeComboBox.DisplayMember = "Display";
			EmployeeComboBox.Text = EmployeeComboBoxSelected;
		}

		private async Task Export(string initials, string subject)
		{
			// init the var
			var tempInitials = initials;
			var to = String.Empty;

			// split the string if it is long - only works on init string
			var splitStringLength = tempInitials.IndexOf (' ');
			if (splitStringLength > 0)
            {
				tempInitials = tempInitials.Substring (0, splitStringLength);
			}

			// get the email
			try
			{
				// If the lookup finds nothing or throws NullReferenceException, "to" stays empty
				// and the export still runs.
				var employee = SessionLogic.Prioritys.Aktiv.Employees.Get(tempInitials);
				if (employee != null)
				{
					to = employee.Email;
				}
			} catch( NullReferenceException )
            {

			}

			// export and forward
			await this.LogicOutlook.ExportAndForwardMailItem(this.outlookItem, subject, tempInitials, to);

			// close the form
			this.Close();
		}

		private async void ExportButton_Click(object sender, EventArgs e)
		{
			await Export(EmployeeText, SubjectText);
		}

		private async void TextBoxEmployee_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Return)
			{
				await Export(EmployeeText, SubjectText);
			}
		}

		private async void FindEmployee_LoadAsync(object sender, EventArgs e)
		{
			// update the text
			this.Text = ConfigLogic.UserTextLabels.findEmplLabel;
			LabelTitle.Text = ConfigLogic.UserTextLabels.label_emne;
			ExportButton.Text = ConfigLogic.UserTextLabels.buttonExpote_mail;

			// handle check box
			if (ConfigLogic.UserConfig.UserUpdateEmne)
			{
				LabelTitle.Visible = true;
				TextBoxSubject.Visible = true;
				TextBoxSubject.Enabled = true;
				TextBoxSubject.BackColor = Color.White;
				TextBoxSubject.BorderStyle = BorderStyle.FixedSingle;
			}

			// Setting Text fires TextBoxSubject_TextChanged, so SubjectText holds the mail subject
			// even when the box stays hidden.
			TextBoxSubject.Text = outlookItem.Subject;

			// find employees
			try
            {
				await this.RequestEmployeeList();
			}
			catch (mivaTra.MivaTraException ex)
            {
				debugLog.Message("Login Fail DorveroLogin " + ex.Message);
			}
		}

		private void FindEmployee_EmployeeListLoaded(object sender, EventArgs e)
        {
			this.PopulateDropDownList();
        }

		/// <summary>
		/// The dialog closes as soon as it loses focus.
		/// </summary>
		private void FindEmployee_Deactivate(object sender, EventArgs e)
		{
			this.Close();
		}

		private void TextBoxSubject_TextChanged(object sender, EventArgs e)
		{
			SubjectText = (sender as TextBox).Text;
		}

		private void EmployeeComboBox_TextChanged(object sender, EventArgs e)
		{
			// Also fires when PopulateDropDownList sets the text, so the preselected employee is
			// exported without any typing.
			EmployeeText = (sender as ComboBox).Text;
		}
	}
}
