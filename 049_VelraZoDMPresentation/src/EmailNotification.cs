/*
 * Provides a settings-wizard page for e-mail notification, with boxes for the notification server
 * and port, the default sender address, and the SMTP server and account, all bound to an
 * EmailSettings object from the business layer. InitReferenceCache must run first; until then,
 * loading and saving do nothing. Each time the page is shown, the settings are copied into the
 * boxes, and each time it is hidden, the boxes are written back. The validation methods and the
 * test button read the boxes directly.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Threading;

using Syncfusion.Windows.Forms;

using VelraZo.DMBusiness;
using VelraZo.DMData;
using VelraZo.DMItems;
using VelraZo.DMPresentation.Resources;
using VelraZo.DMPresentation.Utils;
using VelraZo.DMUIExtensions;
using VelraZo.TestMail;

using Sage.UI.Help;

using Sage.Diagnostics;

namespace VelraZo.DMPresentation
{
	public class EmailNotification : DMSettingsWizardPanelBase
	{
		private Label label14;
		private Label label5;
		private TextBox txtDfltEmail;
		private TextBox txtEPort;
		private TextBox txtEServer;
		/// <summary>
		/// Null until InitReferenceCache sets it; both copy methods return early while it is null.
		/// </summary>
		private EmailSettings _emailSettingsCache;
		private Sage.UI.Help.HelpProvider _helpProvider;
		private Label lblPort;
		private Label lblServer;
		private Label lblSender;
		private Label lblHeader;
		private TextBox txtSMTPServer;
		private Label lblSMTPServer;
		private Label lblSMTPAccountName;
		private TextBox txtSMTPAccountName;
		private Label lblSMTPAccountPassword;
		private TextBox txtSMTPAccountPassword;
		private Button btnTestSMTPMail;
		
		// Required designer variable.
		private System.ComponentModel.Container components = null;

		public EmailNotification()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
            // Help bindings come after InitializeComponent because they refer to the controls it
            // creates.
            InitializeContextHelp();
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.txtDfltEmail = new System.Windows.Forms.TextBox();
            this.label14 = new System.Windows.Forms.Label();
            this.txtEPort = new System.Windows.Forms.TextBox();
            this.txtEServer = new System.Windows.Forms.TextBox();
            this.lblHeader = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.lblPort = new System.Windows.Forms.Label();
            this.lblServer = new System.Windows.Forms.Label();
            this.lblSender = new System.Windows.Forms.Label();
            this.txtSMTPServer = new System.Windows.Forms.TextBox();
            this.lblSMTPServer = new System.Windows.Forms.Label();
            this.lblSMTPAccountName = new System.Windows.Forms.Label();
            this.txtSMTPAccountName = new System.Windows.Forms.TextBox();
            this.lblSMTPAccountPassword = new System.Windows.Forms.Label();
            this.txtSMTPAccountPassword = new System.Windows.Forms.TextBox();
            this.btnTestSMTPMail = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // txtDfltEmail
            // 
            this.txtDfltEmail.CharacterCasing = System.Windows.Forms.CharacterCasing.Lower;
            this.txtDfltEmail.Location = new System.Drawing.Point(142, 150);
            this.txtDfltEmail.MaxLength = 50;
            this.txtDfltEmail.Name = "txtDfltEmail";
            this.txtDfltEmail.Size = new System.Drawing.Size(328, 20);
            this.txtDfltEmail.TabIndex = 3;
            // 
            // label14
            // 
            this.label14.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.label14.Location = new System.Drawing.Point(30, 40);
            this.label14.Name = "label14";
            this.label14.Size = new System.Drawing.Size(432, 32);
            this.label14.TabIndex = 16;
            this.label14.Text = "Enter the name and port of the server that will provide Document Management e-mai" +
                "l notification.";
            // 
            // txtEPort
            // 
            this.txtEPort.Location = new System.Drawing.Point(398, 85);
            this.txtEPort.MaxLength = 5;
            this.txtEPort.Name = "txtEPort";
            this.txtEPort.Size = new System.Drawing.Size(80, 20);
            this.txtEPort.TabIndex = 2;
            this.txtEPort.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.OnKeyPress_txtEPort);
            // 
            // txtEServer
            // 
            this.txtEServer.AccessibleName = "Server:";
            this.txtEServer.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
            this.txtEServer.Location = new System.Drawing.Point(70, 85);
            this.txtEServer.MaxLength = 100;
            this.txtEServer.Name = "txtEServer";
            this.txtEServer.Size = new System.Drawing.Size(272, 20);
            this.txtEServer.TabIndex = 1;
            // 
            // lblHeader
            // 
            this.lblHeader.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblHeader.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.lblHeader.Location = new System.Drawing.Point(0, 0);
            this.lblHeader.Name = "lblHeader";
            this.lblHeader.Size = new System.Drawing.Size(520, 40);
            this.lblHeader.TabIndex = 9;
            this.lblHeader.Text = "        E-mail";
            this.lblHeader.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            // 
            // label5
            // 
            this.label5.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.label5.Location = new System.Drawing.Point(30, 130);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(456, 23);
            this.label5.TabIndex = 17;
            this.label5.Text = "Enter the default e-mail address from which e-mail notifications will be sent.";
            // 
            // lblPort
            // 
            this.lblPort.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.lblPort.Location = new System.Drawing.Point(366, 88);
            this.lblPort.Name = "lblPort";
            this.lblPort.Size = new System.Drawing.Size(32, 20);
            this.lblPort.TabIndex = 2;
            this.lblPort.Text = "Port:";
            // 
            // lblServer
            // 
            this.lblServer.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.lblServer.Location = new System.Drawing.Point(30, 88);
            this.lblServer.Name = "lblServer";
            this.lblServer.Size = new System.Drawing.Size(40, 16);
            this.lblServer.TabIndex = 1;
            this.lblServer.Text = "Server:";
            // 
            // lblSender
            // 
            this.lblSender.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.lblSender.Location = new System.Drawing.Point(30, 154);
            this.lblSender.Name = "lblSender";
            this.lblSender.Size = new System.Drawing.Size(120, 23);
            this.lblSender.TabIndex = 3;
            this.lblSender.Text = "Default sender e-mail:";
            // 
            // txtSMTPServer
            // 
            this.txtSMTPServer.AccessibleName = "SMTP Server:";
            this.txtSMTPServer.Location = new System.Drawing.Point(100, 190);
            this.txtSMTPServer.MaxLength = 100;
            this.txtSMTPServer.Name = "txtSMTPServer";
            this.txtSMTPServer.Size = new System.Drawing.Size(272, 20);
            this.txtSMTPServer.TabIndex = 18;
            // 
            // lblSMTPServer
            // 
            this.lblSMTPServer.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.lblSMTPServer.Location = new System.Drawing.Point(30, 193);
            this.lblSMTPServer.Name = "lblSMTPServer";
            this.lblSMTPServer.Size = new System.Drawing.Size(67, 16);
            this.lblSMTPServer.TabIndex = 19;
            this.lblSMTPServer.Text = "SMTP Server:";
            // 
            // lblSMTPAccountName
            // 
            this.lblSMTPAccountName.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.lblSMTPAccountName.Location = new System.Drawing.Point(30, 219);
            this.lblSMTPAccountName.Name = "lblSMTPAccountName";
            this.lblSMTPAccountName.Size = new System.Drawing.Size(107, 16);
            this.lblSMTPAccountName.TabIndex = 20;
            this.lblSMTPAccountName.Text = "SMTP Account Name:";
            // 
            // txtSMTPAccountName
            // 
            this.txtSMTPAccountName.AccessibleName = "SMTP Account Name:";
            this.txtSMTPAccountName.Location = new System.Drawing.Point(137, 216);
            this.txtSMTPAccountName.MaxLength = 100;
            this.txtSMTPAccountName.Name = "txtSMTPAccountName";
            this.txtSMTPAccountName.Size = new System.Drawing.Size(272, 20);
            this.txtSMTPAccountName.TabIndex = 21;
            // 
            // lblSMTPAccountPassword
            // 
            this.lblSMTPAccountPassword.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.lblSMTPAccountPassword.Location = new System.Drawing.Point(31, 245);
            this.lblSMTPAccountPassword.Name = "lblSMTPAccountPassword";
            this.lblSMTPAccountPassword.Size = new System.Drawing.Size(130, 16);
            this.lblSMTPAccountPassword.TabIndex = 22;
            this.lblSMTPAccountPassword.Text = "SMTP Account Password:";
            // 
            // txtSMTPAccountPassword
            // 
            this.txtSMTPAccountPassword.AccessibleName = "SMTP Account Password:";
            this.txtSMTPAccountPassword.Location = new System.Drawing.Point(158, 242);
            this.txtSMTPAccountPassword.MaxLength = 100;
            this.txtSMTPAccountPassword.Name = "txtSMTPAccountPassword";
            this.txtSMTPAccountPassword.Size = new System.Drawing.Size(272, 20);
            this.txtSMTPAccountPassword.TabIndex = 23;
            this.txtSMTPAccountPassword.UseSystemPasswordChar = true;
            // 
            // btnTestSMTPMail
            // 
            this.btnTestSMTPMail.Location = new System.Drawing.Point(30, 277);
            this.btnTestSMTPMail.Name = "btnTestSMTPMail";
            this.btnTestSMTPMail.Size = new System.Drawing.Size(96, 23);
            this.btnTestSMTPMail.TabIndex = 24;
            this.btnTestSMTPMail.Text = "Test SMTP Mail";
            this.btnTestSMTPMail.UseVisualStyleBackColor = true;
            this.btnTestSMTPMail.Click += new System.EventHandler(this.btnTestSMTPMail_Click);
            // 
            // EmailNotification
            // 
            this.Controls.Add(this.btnTestSMTPMail);
            this.Controls.Add(this.txtSMTPAccountPassword);
            this.Controls.Add(this.lblSMTPAccountPassword);
            this.Controls.Add(this.txtSMTPAccountName);
            this.Controls.Add(this.lblSMTPAccountName);
            this.Controls.Add(this.lblSMTPServer);
            this.Controls.Add(this.txtSMTPServer);
            this.Controls.Add(this.txtDfltEmail);
            this.Controls.Add(this.lblSender);
            this.Controls.Add(this.txtEPort);
            this.Controls.Add(this.txtEServer);
            this.Controls.Add(this.lblHeader);
            this.Controls.Add(this.lblServer);
            this.Controls.Add(this.lblPort);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.label14);
            this.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.Name = "EmailNotification";
            this.Size = new System.Drawing.Size(520, 323);
            this.VisibleChanged += new System.EventHandler(this.OnVisibleChanged);
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion

		private void OnVisibleChanged(object sender, EventArgs e)
		{
			// Visible holds the new state, so true means the page was just shown and the settings
			// are loaded; false means it was hidden and the boxes are saved. Because of
			// CharacterCasing, the notification server is saved upper-case and the sender address
			// lower-case.
			if(Visible)
			{				
				InitEmailNotification();
				this.ScrollControlIntoView(lblHeader);
			}
			else
			{
				UpdateEmailNotification();
			}
		}

		private void OnKeyPress_txtEPort(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
            // Drops any key that is neither a number nor a control character, so backspace still
            // works; typing 2, a, 5 leaves "25". With MaxLength 5, a typed port is at most 99999,
            // which fits an int.
            if(char.IsNumber(e.KeyChar)==false
			&& char.IsControl(e.KeyChar)==false)
			{
				e.Handled = true;
			}
		}

        private void btnTestSMTPMail_Click(object sender, EventArgs e)
        {
            // The dialog is filled from the current boxes, not the saved settings, so edits can be
            // tried before the page is left; it gets the SMTP server box, not the notification
            // server box.
            TestSMTPDialog testSMTP = new TestSMTPDialog();
            testSMTP.AccountName = txtSMTPAccountName.Text;
            testSMTP.FromAddress = txtDfltEmail.Text;
            testSMTP.Password = txtSMTPAccountPassword.Text;
            // As in UpdateEmailNotification, an empty port box leaves the dialog's port unchanged;
            // any five-digit port is read.
            if (txtEPort.Text.Trim().Length > 0)
                testSMTP.Port = int.Parse(txtEPort.Text, Thread.CurrentThread.CurrentCulture);
            testSMTP.ServerName = txtSMTPServer.Text;
            testSMTP.ShowDialog();
        }

		/// <summary>
		/// Caches the information located in the business layer as long as this object is used.
		/// </summary>
		public void InitReferenceCache(VelraZo.DMBusiness.DocumentManager dm)
		{
			ArgumentValidator.ValidateNonNullReference(dm, "dm", "EmailNotification.InitReferenceCache");
			// Must be called before the page is first shown, since these are the settings that
			// InitEmailNotification loads and UpdateEmailNotification saves.
			this._emailSettingsCache = dm.Settings.EmailSettings;
		}				


		/// <summary>
		/// Update business layer for e-mail notification settings from these values
		/// </summary>
		public void UpdateEmailNotification()
		{
			if(this._emailSettingsCache == null)
				return;

            _emailSettingsCache.Server = txtEServer.Text;
            // A blank port box keeps the stored port instead of failing to parse; for example, ""
            // keeps the previous port and "587" stores 587.
            if (txtEPort.Text.Trim().Length > 0)
            {
                _emailSettingsCache.Port = int.Parse(txtEPort.Text, Thread.CurrentThread.CurrentCulture);
            }
            _emailSettingsCache.SenderEmail = txtDfltEmail.Text;
            _emailSettingsCache.SMTPServer = txtSMTPServer.Text;
            _emailSettingsCache.SMTPAccountName = txtSMTPAccountName.Text;
            _emailSettingsCache.SMTPAccountPassword = txtSMTPAccountPassword.Text;
		}
		/// <summary>
		/// Validate e-mail address.
		/// </summary>
		/// <returns>Returns true if e-mail address is valid otherwise false
		/// and focus is set to first missing field.</returns>
		public bool ValidateEmail()
		{
			// On failure, focus moves to the sender box so the user can correct it.
			bool result = Validations.ValidateEmailString(txtDfltEmail, txtDfltEmail.Text);

			if(!result)
			{
				txtDfltEmail.Focus();
				return false;
			}
			return true;
		}
		
		public bool ValidatePort()
		{
			// The product title and the numbers-only message are passed to the validator; a false
			// result moves focus to the port box.
			bool result = Validations.ValidateNumericEntry(txtEPort, 
				this.txtEPort.Text, 
                DMResources.msgDmTitle, 
                DMResources.msgNumericCharsOnly);

			if(!result)
			{
				txtEPort.Focus();
				return false;
			}
			return true;
		}


		/// <summary>
		/// Copies the Email Notification values from the business layer to their respective decorators
		/// on this dialog.
		/// </summary>
		private void InitEmailNotification()
		{
			if(this._emailSettingsCache == null)
				return;

			txtEServer.Text = _emailSettingsCache.Server;
			// The port is written as text with the current culture, the same culture int.Parse
			// uses when the page saves it.
			txtEPort.Text = _emailSettingsCache.Port.ToString(Thread.CurrentThread.CurrentCulture);
			txtDfltEmail.Text = _emailSettingsCache.SenderEmail;
            txtSMTPServer.Text = _emailSettingsCache.SMTPServer;
            txtSMTPAccountName.Text = _emailSettingsCache.SMTPAccountName;
            txtSMTPAccountPassword.Text = _emailSettingsCache.SMTPAccountPassword;

			// Each time the page is shown, focus starts in the server box.
			txtEServer.Focus();
		}
        /// <summary>
		/// Initializes all of the context help bindings for the controls on this dialog.
		/// </summary>
		private void InitializeContextHelp()
		{
			this._helpProvider = new Sage.UI.Help.HelpProvider();
			this._helpProvider.FormHelpFile = "tsPath://Help/DMContext.chm";
			this._helpProvider.Parent = this.FindForm();

			// clear the page bound to this control
			this._helpProvider.SetHelpFile(this, null);
			// The panel itself gets an empty help page, so only the individual controls below
			// carry topics.
			this._helpProvider.SetHelpPage(this, "");

			// '** E-mail - server **'
			// provide help link for the server text box
			this._helpProvider.SetHelpFile(this.txtEServer, null);
			// Each text box and its label share one help page, so both lead to the same topic.
			this._helpProvider.SetHelpPage(this.txtEServer, "SettingsE-mail_ServerTextBox.htm");

			// provide help link for the server label
			this._helpProvider.SetHelpFile(this.lblServer, null);
			this._helpProvider.SetHelpPage(this.lblServer, "SettingsE-mail_ServerTextBox.htm");


			// '** E-mail - port **'
			// provide help link for the port text box
			this._helpProvider.SetHelpFile(this.txtEPort, null);
			this._helpProvider.SetHelpPage(this.txtEPort, "SettingsE-mail_PortTextBox.htm");

			// provide help link for the port label
			this._helpProvider.SetHelpFile(this.lblPort, null);
			this._helpProvider.SetHelpPage(this.lblPort, "SettingsE-mail_PortTextBox.htm");


			// '** Default sender e-mail **'
			// provide help link for the default e-mail text box
			this._helpProvider.SetHelpFile(this.txtDfltEmail, null);
			this._helpProvider.SetHelpPage(this.txtDfltEmail, "SettingsE-mail_DefaultSenderE-mailTextBox.htm");

			// provide help link for the label
			this._helpProvider.SetHelpFile(this.lblSender, null);
			this._helpProvider.SetHelpPage(this.lblSender, "SettingsE-mail_DefaultSenderE-mailTextBox.htm");

            // '** SMTP Server **'
            // provide help link for the server text box
            this._helpProvider.SetHelpFile(this.txtSMTPServer, null);
            this._helpProvider.SetHelpPage(this.txtSMTPServer, "SettingsEmail_SMTPServerTextBox.htm");

            // provide help link for the server label
            this._helpProvider.SetHelpFile(this.lblSMTPServer, null);
            this._helpProvider.SetHelpPage(this.lblSMTPServer, "SettingsEmail_SMTPServerTextBox.htm");

            // '** SMTP Account Name **'
            // provide help link for the account name text box
            this._helpProvider.SetHelpFile(this.txtSMTPAccountName, null);
            this._helpProvider.SetHelpPage(this.txtSMTPAccountName, "SettingsEmail_SMTPAccountNameTextBox.htm");

            // provide help link for the account name label
            this._helpProvider.SetHelpFile(this.lblSMTPAccountName, null);
            this._helpProvider.SetHelpPage(this.lblSMTPAccountName, "SettingsEmail_SMTPAccountNameTextBox.htm");

            // '** SMTP Account Password **'
            // provide help link for the account password text box
            this._helpProvider.SetHelpFile(this.txtSMTPAccountPassword, null);
            // The password label gets no help binding; only its text box does.
            this._helpProvider.SetHelpPage(this.txtSMTPAccountPassword, "SettingsEmail_SMTPAccountPasswordTextBox.htm");
		}

	}
}
