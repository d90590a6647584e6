namespace Framework
{
	partial class FindEmployee
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FindEmployee));
			this.ExportButton = new System.Windows.Forms.Button();
			this.EmployeeComboBox = new System.Windows.Forms.ComboBox();
			this.TextBoxSubject = new System.Windows.Forms.TextBox();
			this.LabelTitle = new System.Windows.Forms.Label();
			this.SuspendLayout();
            this.ExportButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.ExportButton.Image = global::OutlookAddins.Properties.Resources._1378315120_Forward;
            this.ExportButton.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.ExportButton.Location = new System.Drawing.Point(509, 48);
			this.ExportButton.Name = "ExportButton";
			this.ExportButton.Size = new System.Drawing.Size(67, 23);
			this.ExportButton.TabIndex = 1;
			this.ExportButton.Text = "Gem";
            this.ExportButton.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.ExportButton.UseVisualStyleBackColor = true;
            this.ExportButton.Click += new System.EventHandler(this.ExportButton_Click);
            // 
            // EmployeeComboBox
            // 
            this.EmployeeComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.EmployeeComboBox.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.Suggest;
            this.EmployeeComboBox.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.CustomSource;
            this.EmployeeComboBox.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.EmployeeComboBox.FormattingEnabled = true;
            this.EmployeeComboBox.Location = new System.Drawing.Point(14, 48);
            this.EmployeeComboBox.Name = "EmployeeComboBox";
            this.EmployeeComboBox.Size = new System.Drawing.Size(487, 24);
            this.EmployeeComboBox.TabIndex = 0;
            this.EmployeeComboBox.TextChanged += new System.EventHandler(this.EmployeeComboBox_TextChanged);
            this.EmployeeComboBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.TextBoxEmployee_KeyDown);
            // 
            // TextBoxSubject
            // 
            this.TextBoxSubject.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.TextBoxSubject.BackColor = System.Drawing.SystemColors.Control;
            this.TextBoxSubject.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.TextBoxSubject.Enabled = false;
            this.TextBoxSubject.Location = new System.Drawing.Point(56, 16);
            this.TextBoxSubject.Name = "TextBoxSubject";
            this.TextBoxSubject.Size = new System.Drawing.Size(520, 16);
            this.TextBoxSubject.TabIndex = 5;
            this.TextBoxSubject.Visible = false;
            this.TextBoxSubject.TextChanged += new System.EventHandler(this.TextBoxSubject_TextChanged);
            // 
            // LabelTitle
            // 
            this.LabelTitle.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.LabelTitle.AutoSize = true;
            this.LabelTitle.Location = new System.Drawing.Point(14, 16);
            this.LabelTitle.Name = "LabelTitle";
            this.LabelTitle.Size = new System.Drawing.Size(40, 16);
            this.LabelTitle.TabIndex = 6;
            this.LabelTitle.Text = "Emne";
            this.LabelTitle.Visible = false;
            // 
            // FindEmployee
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(590, 88);
            this.Controls.Add(this.LabelTitle);
            this.Controls.Add(this.TextBoxSubject);
            this.Controls.Add(this.EmployeeComboBox);
            this.Controls.Add(this.ExportButton);
            this.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FindEmployee";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Gem E-mail";
            this.Deactivate += new System.EventHandler(this.FindEmployee_Deactivate);
            this.Load += new System.EventHandler(this.FindEmployee_LoadAsync);
            this.ResumeLayout(false);
            this.PerformLayout();
		}


		#endregion

		private System.Windows.Forms.Button ExportButton;
		private System.Windows.Forms.ComboBox EmployeeComboBox;
		private System.Windows.Forms.TextBox TextBoxSubject;
		private System.Windows.Forms.Label LabelTitle;
	}
}
