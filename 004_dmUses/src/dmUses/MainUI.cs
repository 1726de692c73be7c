using System;
using System.ComponentModel;
using System.Drawing;
using System.Diagnostics;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Security.Principal;
using System.Threading;
using System.Windows.Forms;
using System.Text;
using System.IO;
using System.Xml;
using System.Net;
using System.ServiceProcess;
using System.Xml.XPath;
using Sage.Activation;
using Sage.Diagnostics;
using STO.LinkedSourceCodeFiles;
using VelraZo.DMCommon;

using Cypress.DVA;


namespace dmUses
{
	/// <summary>
	/// This is the UI for the dmUses program.
	/// </summary>
	internal class MainUI : System.Windows.Forms.Form
	{
		public static string _cypressServiceName = "Cypress";
		private ActivityBar.ActivityBar	activityBar1;
		private System.Windows.Forms.Button closeButton;
		private System.Windows.Forms.Label regNameLabel;
		private System.Windows.Forms.Label usesLabel;
		private System.Windows.Forms.Label actCodeLabel;
		private ActCodeTextBox actCodeTextBox1;
		private System.Windows.Forms.TextBox actCodeTextBox2;
		private System.Windows.Forms.TextBox actCodeTextBox3;
		private System.Windows.Forms.TextBox actCodeTextBox4;
		private System.Windows.Forms.TextBox regNameTextBox;
		private System.Windows.Forms.TextBox usesTextBox;

		private const string _DvConnectionLocalhost = "DocuVault@127.0.0.1";

		/// <summary>
		/// Text displayed when a successful activation occurs.
		/// </summary>
		private static string _finishSuccessText 
			= "You have successfully activated Document Management.  Click Close to exit this program.";

		/// <summary>
		/// Text displayed when an activation fails.
		/// </summary>
		private static string _finishErrorText 
			= "Document Management activation has failed! Click Close to exit this program.";

		/// <summary>
		/// Text displayed initially which advises user with regard to license key serial number.
		/// </summary>
		private static string _activationText 
			= "Enter your product registration name and activation code.\n\nIf you do not have this information, call Customer Support at 800-555-0199.";

		/// <summary>
		/// Text displayed at inititialization which tells user to attach the license key.
		/// </summary>
		private static string _initText 
			= "Please attach the USB hardware key to a USB port on this computer.\n\nIn the resulting Windows hardware wizard, accept the default options to install the USB crypToken device driver. Click Yes or Continue Anyway in messages that refer to Windows logo testing or a Microsoft digital signature.";
		
		private System.Windows.Forms.Label textLabel;
		private System.Windows.Forms.Label statusLabel;
		private System.Windows.Forms.Label userName;
		private System.Windows.Forms.Button helpBtn;
		private System.Windows.Forms.Button okBtn;
		private System.Windows.Forms.TextBox pwdTxt;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox uNameTxt;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Button BrowseBtn;
		
		/// <summary>
		/// Sage.ApplicationServices.UI.UsersList object for user selection.
		/// </summary>
		private Sage.ApplicationServices.UI.UsersList _windowsUserList;
		
		/// <summary>
		/// Help Message Display to help admin actions.
		/// </summary>
		private System.Windows.Forms.Label setupadminHelpMsg;
		
		/// <summary>
		/// Helper variable to display contextual help topics.
		/// </summary>
		private Sage.UI.Help.HelpProvider _helpProvider;
		private System.Windows.Forms.Label statusLbl;
		private System.Windows.Forms.Panel registrationPanel;
		private System.Windows.Forms.Panel adminSetupPanel;
		private System.Windows.Forms.Label registrationPanelTitle;
		private System.Windows.Forms.Label adminSetupTitle;
		private System.Windows.Forms.Button nextButton;
		private System.Windows.Forms.Button backButton;
		private System.Windows.Forms.Button activateButton;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		private bool _finish = false;							// used to stop the UI update thread
		private bool _keyAlreadyActivated = false;
		private System.Threading.Thread _initThread;			// thread used to initialize background processing (licensing, etc.)
		private CypressLicense _cypressLic = new CypressLicense();
		private bool _installMode = false;

		/// <summary>
		/// Determines flow of the wizard
		/// </summary>
		private enum WizardState
		{
			Init = 1,
			Activate = 2,
			Finish = 3
		}

		private WizardState _previous = WizardState.Init;		// stores state of the UI (kind of a simple finite state machine)

		private string _actCode = "";							// stores current 20-character activation code
		private string _useCount = "";							// stores current use count for display

		private string _dvInstallDir = "";						// stores DocuVault install dir

		private const int TimeLimit  = 30000;
		private const int TimeInterval = 100;

		/// <summary>
		/// Name for global application for use in logging.
		/// </summary>
		private const string _appName = "dmUses";

		/// <summary>
		/// Event log message to indicate key is already valid for an update.
		/// </summary>
		private const string _msgKeyAlreadyUpdated = "Updating key...key already updated.";
		
		/// <summary>
		/// Event log message to indicate key does not allow updates.
		/// </summary>
		private const string _msgKeyUpdateNotAllowed = "Updating key...key type does not allow update.";
		
		/// <summary>
		/// Event log message to indicate key needs to and can be updated.
		/// </summary>
		private const string _msgKeyNotUpdated      = "Could not update key:  {0}";

		/// <summary>
		/// Event log message to indicate that a key was updated.
		/// </summary>
		private const string _msgKeyUpdated         = "Successfully applied key update with {0}.";
		
		/// <summary>
		/// Text displayed which perscribe certain conditions have to met to get user approved to add/remove seats.
		/// </summary>
		private const string _msgSetupDVAdmin		= "The user name must be set up as an administrator at the DocuVault server.\n\nEnter the password you used when you set up this user name as an administrator.";
		
		
		public MainUI()
		{
			AssemblyResolver.AddResolvePath("tspath://shared");
			AssemblyResolver.Enabled = true;
			
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			//
			// Initialize the license key activation code text boxes.
			// Create custom version of textbox, encapsulating other 5 letter textboxes
			// and bringing them all into focus as needed
			//
			actCodeTextBox1 = new ActCodeTextBox( actCodeTextBox2, actCodeTextBox3, actCodeTextBox4 );

			// Created here rather than in InitializeComponent because it takes the other three
			// boxes, which exist only after InitializeComponent has run.
			this.actCodeTextBox1.Enabled = true;
			this.actCodeTextBox1.Location = new System.Drawing.Point(161, 136);
			this.actCodeTextBox1.MaxLength = 5;
			this.actCodeTextBox1.Name = "actCodeTextBox1";
			this.actCodeTextBox1.Size = new System.Drawing.Size(62, 20);
			this.actCodeTextBox1.TabIndex = 1;
			this.actCodeTextBox1.TextChanged += new System.EventHandler(this.actCodeTextBox1_TextChanged);
			this.actCodeTextBox1.KeyDown += new System.Windows.Forms.KeyEventHandler(this.actCodeTextBox1_KeyDown);

			this.registrationPanel.Controls.Add( this.actCodeTextBox1 );

			//
			// Set text lines that will be displayed at certain points in the installation
			//
			textLabel.Text = _initText;
			setupadminHelpMsg.Text = _msgSetupDVAdmin;
			_helpProvider  = new Sage.UI.Help.HelpProvider();
			
			//
			// Pre-fill the account the DocuVault server currently runs under
			//
			if (DVImpersonator.CanImpersonate())
			{
				DVImpersonator imper = new DVImpersonator();
				imper.Begin();
				string domainandname = imper.DVDomain + @"\" + imper.DVAccount;
				uNameTxt.Text = domainandname;
				// A fixed placeholder so the field does not look empty; it is not read from the
				// account.
				pwdTxt.Text = "XXXXXXXXXX";
			}
			
			// The baseline is taken after pre-filling and before the change handlers are attached,
			// so the pre-filled values do not enable Apply.
			oldNamePwd = currentNamePasswordStringConcat();
			uNameTxt.TextChanged += new System.EventHandler(this.uNameTxt_TextChanged);
			pwdTxt.TextChanged += new System.EventHandler(this.pwdTxt_TextChanged);
			checkNextButtonEnabledState();
			
			//
			// Select the admin login information panel
			//
			ActivityBar.ThreadSafeUIHelper.BringToFront(this, adminSetupPanel);
			ActivityBar.ThreadSafeUIHelper.SetActiveControl(this, uNameTxt);
		}
		
		/// <summary>
		/// Returns string which is concatenation of username and password
		/// </summary>
		/// <returns> string</returns>
		private string currentNamePasswordStringConcat()
		{
			return simpleNamePasswordStringConcat(uNameTxt.Text.Trim() , pwdTxt.Text);			
		}
		
		///<summary>
		/// This method returns the concatenated value of the name string and password string
		/// </summary>
		private string simpleNamePasswordStringConcat(string name, string password)
		{
			// Used only to detect changes against oldNamePwd. "CORP\svc" with password "pw" gives
			// "CORP\svc\pw".
			return name + @"\" + password;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if(  disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region "Generated by Designer"

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.actCodeLabel = new System.Windows.Forms.Label();
			this.actCodeTextBox2 = new System.Windows.Forms.TextBox();
			this.actCodeTextBox3 = new System.Windows.Forms.TextBox();
			this.actCodeTextBox4 = new System.Windows.Forms.TextBox();
			this.closeButton = new System.Windows.Forms.Button();
			this.usesLabel = new System.Windows.Forms.Label();
			this.usesTextBox = new System.Windows.Forms.TextBox();
			this.regNameLabel = new System.Windows.Forms.Label();
			this.regNameTextBox = new System.Windows.Forms.TextBox();
			this.textLabel = new System.Windows.Forms.Label();
			this.statusLabel = new System.Windows.Forms.Label();
			this.statusLbl = new System.Windows.Forms.Label();
			this.setupadminHelpMsg = new System.Windows.Forms.Label();
			this.BrowseBtn = new System.Windows.Forms.Button();
			this.label2 = new System.Windows.Forms.Label();
			this.pwdTxt = new System.Windows.Forms.TextBox();
			this.label1 = new System.Windows.Forms.Label();
			this.uNameTxt = new System.Windows.Forms.TextBox();
			this.userName = new System.Windows.Forms.Label();
			this.helpBtn = new System.Windows.Forms.Button();
			this.okBtn = new System.Windows.Forms.Button();
			this.registrationPanel = new System.Windows.Forms.Panel();
			this.activateButton = new System.Windows.Forms.Button();
			this.registrationPanelTitle = new System.Windows.Forms.Label();
			this.adminSetupPanel = new System.Windows.Forms.Panel();
			this.adminSetupTitle = new System.Windows.Forms.Label();
			this.nextButton = new System.Windows.Forms.Button();
			this.backButton = new System.Windows.Forms.Button();
			this.activityBar1 = new ActivityBar.ActivityBar();
			this.registrationPanel.SuspendLayout();
			this.adminSetupPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// actCodeLabel
			// 
			this.actCodeLabel.Font = new System.Drawing.Font("Tahoma", 8.25F);
			this.actCodeLabel.Location = new System.Drawing.Point(24, 136);
			this.actCodeLabel.Name = "actCodeLabel";
			this.actCodeLabel.Size = new System.Drawing.Size(98, 23);
			this.actCodeLabel.TabIndex = 12;
			this.actCodeLabel.Text = "Activation code:";
			// 
			// actCodeTextBox2
			// 
			this.actCodeTextBox2.Location = new System.Drawing.Point(233, 136);
			this.actCodeTextBox2.MaxLength = 5;
			this.actCodeTextBox2.Name = "actCodeTextBox2";
			this.actCodeTextBox2.Size = new System.Drawing.Size(62, 20);
			this.actCodeTextBox2.TabIndex = 2;
			this.actCodeTextBox2.TextChanged += new System.EventHandler(this.actCodeTextBox2_TextChanged);
			this.actCodeTextBox2.KeyDown += new System.Windows.Forms.KeyEventHandler(this.actCodeTextBox2_KeyDown);
			// 
			// actCodeTextBox3
			// 
			this.actCodeTextBox3.Location = new System.Drawing.Point(302, 136);
			this.actCodeTextBox3.MaxLength = 5;
			this.actCodeTextBox3.Name = "actCodeTextBox3";
			this.actCodeTextBox3.Size = new System.Drawing.Size(62, 20);
			this.actCodeTextBox3.TabIndex = 3;
			this.actCodeTextBox3.TextChanged += new System.EventHandler(this.actCodeTextBox3_TextChanged);
			this.actCodeTextBox3.KeyDown += new System.Windows.Forms.KeyEventHandler(this.actCodeTextBox3_KeyDown);
			// 
			// actCodeTextBox4
			// 
			this.actCodeTextBox4.Location = new System.Drawing.Point(370, 136);
			this.actCodeTextBox4.MaxLength = 5;
			this.actCodeTextBox4.Name = "actCodeTextBox4";
			this.actCodeTextBox4.Size = new System.Drawing.Size(62, 20);
			this.actCodeTextBox4.TabIndex = 4;
			this.actCodeTextBox4.TextChanged += new System.EventHandler(this.actCodeTextBox4_TextChanged);
			this.actCodeTextBox4.KeyDown += new System.Windows.Forms.KeyEventHandler(this.actCodeTextBox4_KeyDown);
			// 
			// closeButton
			// 
			this.closeButton.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.closeButton.Location = new System.Drawing.Point(443, 286);
			this.closeButton.Name = "closeButton";
			this.closeButton.Size = new System.Drawing.Size(75, 23);
			this.closeButton.TabIndex = 2;
			this.closeButton.Text = "Close";
			this.closeButton.Click += new System.EventHandler(this.closeButton_Click);
			// 
			// usesLabel
			// 
			this.usesLabel.Font = new System.Drawing.Font("Tahoma", 8.25F);
			this.usesLabel.Location = new System.Drawing.Point(24, 168);
			this.usesLabel.Name = "usesLabel";
			this.usesLabel.Size = new System.Drawing.Size(98, 23);
			this.usesLabel.TabIndex = 13;
			this.usesLabel.Text = "Number of uses:";
			// 
			// usesTextBox
			// 
			this.usesTextBox.Enabled = false;
			this.usesTextBox.Location = new System.Drawing.Point(161, 168);
			this.usesTextBox.Name = "usesTextBox";
			this.usesTextBox.Size = new System.Drawing.Size(62, 20);
			this.usesTextBox.TabIndex = 5;
			this.usesTextBox.TabStop = false;
			// 
			// regNameLabel
			// 
			this.regNameLabel.Font = new System.Drawing.Font("Tahoma", 8.25F);
			this.regNameLabel.Location = new System.Drawing.Point(24, 107);
			this.regNameLabel.Name = "regNameLabel";
			this.regNameLabel.Size = new System.Drawing.Size(131, 23);
			this.regNameLabel.TabIndex = 11;
			this.regNameLabel.Text = "Registration name:";
			// 
			// regNameTextBox
			// 
			this.regNameTextBox.AllowDrop = true;
			this.regNameTextBox.Location = new System.Drawing.Point(161, 104);
			this.regNameTextBox.MaxLength = 32;
			this.regNameTextBox.Name = "regNameTextBox";
			this.regNameTextBox.Size = new System.Drawing.Size(206, 20);
			this.regNameTextBox.TabIndex = 0;
			this.regNameTextBox.TextChanged += new System.EventHandler(this.regNameTextBox_TextChanged);
			this.regNameTextBox.DragDrop += new System.Windows.Forms.DragEventHandler(this.regNameTextBox_DragDrop);
			this.regNameTextBox.DragEnter += new System.Windows.Forms.DragEventHandler(this.regNameTextBox_DragEnter);
			// 
			// textLabel
			// 
			this.textLabel.Anchor = ((System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.textLabel.Font = new System.Drawing.Font("Tahoma", 8.25F);
			this.textLabel.Location = new System.Drawing.Point(3, 26);
			this.textLabel.Name = "textLabel";
			this.textLabel.Size = new System.Drawing.Size(442, 75);
			this.textLabel.TabIndex = 9;
			// 
			// statusLabel
			// 
			this.statusLabel.Anchor = ((System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.statusLabel.Location = new System.Drawing.Point(0, 232);
			this.statusLabel.Name = "statusLabel";
			this.statusLabel.Size = new System.Drawing.Size(433, 18);
			this.statusLabel.TabIndex = 8;
			this.statusLabel.Click += new System.EventHandler(this.statusLabel_Click);
			// 
			// statusLbl
			// 
			this.statusLbl.Anchor = ((System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.statusLbl.Location = new System.Drawing.Point(0, 232);
			this.statusLbl.Name = "statusLbl";
			this.statusLbl.Size = new System.Drawing.Size(437, 18);
			this.statusLbl.TabIndex = 10;
			// 
			// setupadminHelpMsg
			// 
			this.setupadminHelpMsg.AutoSize = true;
			this.setupadminHelpMsg.BackColor = System.Drawing.Color.Transparent;
			this.setupadminHelpMsg.Location = new System.Drawing.Point(3, 26);
			this.setupadminHelpMsg.Name = "setupadminHelpMsg";
			this.setupadminHelpMsg.Size = new System.Drawing.Size(0, 16);
			this.setupadminHelpMsg.TabIndex = 9;
			this.setupadminHelpMsg.UseCompatibleTextRendering = true;
			this.setupadminHelpMsg.Click += new System.EventHandler(this.label3_Click);
			// 
			// BrowseBtn
			// 
			this.BrowseBtn.Location = new System.Drawing.Point(350, 104);
			this.BrowseBtn.Name = "BrowseBtn";
			this.BrowseBtn.Size = new System.Drawing.Size(75, 23);
			this.BrowseBtn.TabIndex = 1;
			this.BrowseBtn.Text = "B&rowse";
			this.BrowseBtn.UseVisualStyleBackColor = true;
			this.BrowseBtn.Click += new System.EventHandler(this.BrowseBtn_Click);
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(119, 127);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(126, 13);
			this.label2.TabIndex = 7;
			this.label2.Text = "(e.g. Domain\\User name)";
			// 
			// pwdTxt
			// 
			this.pwdTxt.Location = new System.Drawing.Point(110, 155);
			this.pwdTxt.Name = "pwdTxt";
			this.pwdTxt.PasswordChar = '*';
			this.pwdTxt.Size = new System.Drawing.Size(234, 20);
			this.pwdTxt.TabIndex = 2;
			this.pwdTxt.UseSystemPasswordChar = true;
			this.pwdTxt.KeyDown += new System.Windows.Forms.KeyEventHandler(this.pwdTxt_KeyDown);
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(17, 158);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(53, 13);
			this.label1.TabIndex = 5;
			this.label1.Text = "Password";
			// 
			// uNameTxt
			// 
			this.uNameTxt.Location = new System.Drawing.Point(110, 104);
			this.uNameTxt.Name = "uNameTxt";
			this.uNameTxt.Size = new System.Drawing.Size(234, 20);
			this.uNameTxt.TabIndex = 0;
			// 
			// userName
			// 
			this.userName.AutoSize = true;
			this.userName.Location = new System.Drawing.Point(17, 107);
			this.userName.Name = "userName";
			this.userName.Size = new System.Drawing.Size(58, 13);
			this.userName.TabIndex = 3;
			this.userName.Text = "User name";
			// 
			// helpBtn
			// 
			this.helpBtn.Location = new System.Drawing.Point(350, 192);
			this.helpBtn.Name = "helpBtn";
			this.helpBtn.Size = new System.Drawing.Size(75, 23);
			this.helpBtn.TabIndex = 4;
			this.helpBtn.Text = "&Help";
			this.helpBtn.UseVisualStyleBackColor = true;
			this.helpBtn.Click += new System.EventHandler(this.helpBtn_Click);
			// 
			// okBtn
			// 
			this.okBtn.Enabled = false;
			this.okBtn.Location = new System.Drawing.Point(269, 192);
			this.okBtn.Name = "okBtn";
			this.okBtn.Size = new System.Drawing.Size(75, 23);
			this.okBtn.TabIndex = 3;
			this.okBtn.Text = "&Apply";
			this.okBtn.UseVisualStyleBackColor = true;
			this.okBtn.Click += new System.EventHandler(this.okBtn_Click);
			// 
			// registrationPanel
			// 
			this.registrationPanel.Controls.Add(this.textLabel);
			this.registrationPanel.Controls.Add(this.activateButton);
			this.registrationPanel.Controls.Add(this.registrationPanelTitle);
			this.registrationPanel.Controls.Add(this.statusLabel);
			this.registrationPanel.Controls.Add(this.actCodeLabel);
			this.registrationPanel.Controls.Add(this.usesLabel);
			this.registrationPanel.Controls.Add(this.regNameLabel);
			this.registrationPanel.Controls.Add(this.regNameTextBox);
			this.registrationPanel.Controls.Add(this.actCodeTextBox2);
			this.registrationPanel.Controls.Add(this.usesTextBox);
			this.registrationPanel.Controls.Add(this.actCodeTextBox3);
			this.registrationPanel.Controls.Add(this.actCodeTextBox4);
			this.registrationPanel.Location = new System.Drawing.Point(12, 12);
			this.registrationPanel.Name = "registrationPanel";
			this.registrationPanel.Size = new System.Drawing.Size(455, 250);
			this.registrationPanel.TabIndex = 15;
			// 
			// activateButton
			// 
			this.activateButton.Enabled = false;
			this.activateButton.Location = new System.Drawing.Point(269, 192);
			this.activateButton.Name = "activateButton";
			this.activateButton.Size = new System.Drawing.Size(75, 23);
			this.activateButton.TabIndex = 6;
			this.activateButton.Text = "A&ctivate";
			this.activateButton.UseVisualStyleBackColor = true;
			this.activateButton.Click += new System.EventHandler(this.activateButton_Click);
			// 
			// registrationPanelTitle
			// 
			this.registrationPanelTitle.AutoSize = true;
			this.registrationPanelTitle.Location = new System.Drawing.Point(3, 3);
			this.registrationPanelTitle.Name = "registrationPanelTitle";
			this.registrationPanelTitle.Size = new System.Drawing.Size(140, 13);
			this.registrationPanelTitle.TabIndex = 14;
			this.registrationPanelTitle.Text = "Enter registration information";
			// 
			// adminSetupPanel
			// 
			this.adminSetupPanel.Controls.Add(this.statusLbl);
			this.adminSetupPanel.Controls.Add(this.setupadminHelpMsg);
			this.adminSetupPanel.Controls.Add(this.BrowseBtn);
			this.adminSetupPanel.Controls.Add(this.label2);
			this.adminSetupPanel.Controls.Add(this.pwdTxt);
			this.adminSetupPanel.Controls.Add(this.label1);
			this.adminSetupPanel.Controls.Add(this.uNameTxt);
			this.adminSetupPanel.Controls.Add(this.userName);
			this.adminSetupPanel.Controls.Add(this.helpBtn);
			this.adminSetupPanel.Controls.Add(this.okBtn);
			this.adminSetupPanel.Controls.Add(this.adminSetupTitle);
			this.adminSetupPanel.Location = new System.Drawing.Point(12, 12);
			this.adminSetupPanel.Name = "adminSetupPanel";
			this.adminSetupPanel.Size = new System.Drawing.Size(455, 250);
			this.adminSetupPanel.TabIndex = 16;
			// 
			// adminSetupTitle
			// 
			this.adminSetupTitle.AutoSize = true;
			this.adminSetupTitle.Location = new System.Drawing.Point(3, 3);
			this.adminSetupTitle.Name = "adminSetupTitle";
			this.adminSetupTitle.Size = new System.Drawing.Size(153, 13);
			this.adminSetupTitle.TabIndex = 0;
			this.adminSetupTitle.Text = "Set up DocuVault administrator";
			// 
			// nextButton
			// 
			this.nextButton.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.nextButton.Enabled = false;
			this.nextButton.Location = new System.Drawing.Point(362, 286);
			this.nextButton.Name = "nextButton";
			this.nextButton.Size = new System.Drawing.Size(75, 23);
			this.nextButton.TabIndex = 1;
			this.nextButton.Text = "&Next >";
			this.nextButton.UseVisualStyleBackColor = true;
			this.nextButton.Click += new System.EventHandler(this.nextButtonClick);
			// 
			// backButton
			// 
			this.backButton.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.backButton.Enabled = false;
			this.backButton.Location = new System.Drawing.Point(281, 286);
			this.backButton.Name = "backButton";
			this.backButton.Size = new System.Drawing.Size(75, 23);
			this.backButton.TabIndex = 0;
			this.backButton.Text = "< &Back";
			this.backButton.UseVisualStyleBackColor = true;
			this.backButton.Click += new System.EventHandler(this.backButton_Click);
			// 
			// activityBar1
			// 
			this.activityBar1.ActivityColor = System.Drawing.SystemColors.ActiveCaption;
			this.activityBar1.Anchor = ((System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.activityBar1.Interval = 125;
			this.activityBar1.Location = new System.Drawing.Point(8, 286);
			this.activityBar1.Name = "activityBar1";
			this.activityBar1.Segments = 8;
			this.activityBar1.Size = new System.Drawing.Size(267, 23);
			this.activityBar1.TabIndex = 10;
			this.activityBar1.TabStop = false;
			// 
			// MainUI
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(523, 312);
			this.Controls.Add(this.backButton);
			this.Controls.Add(this.nextButton);
			this.Controls.Add(this.closeButton);
			this.Controls.Add(this.activityBar1);
			this.Controls.Add(this.adminSetupPanel);
			this.Controls.Add(this.registrationPanel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.Name = "MainUI";
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Document Management Uses and Registration";
			this.Load += new System.EventHandler(this.Form1_Load);
			this.Closing += new System.ComponentModel.CancelEventHandler(this.Form1_Closing);
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MainUI_FormClosing);
			this.registrationPanel.ResumeLayout(false);
			this.registrationPanel.PerformLayout();
			this.adminSetupPanel.ResumeLayout(false);
			this.adminSetupPanel.PerformLayout();
			this.ResumeLayout(false);

		}
		#endregion
		#endregion

		/// <summary>
		/// This method sets the cursor to a hourglass (wait).
		/// </summary>
		private void SetWaitCursor()
		{
			ActivityBar.ThreadSafeUIHelper.SetWaitCursor(this);
			disableAll();
		}

		/// <summary>
		/// This method sets the cursor to normal (default).
		/// </summary>
		private void SetDefaultCursor()
		{
			ActivityBar.ThreadSafeUIHelper.SetDefaultCursor(this);
			enableAll();
		}

		
		/// <summary>
		/// This method enables the Activate button when we have a
		/// valid-looking license key serial number and registration name.
		/// </summary>
		private void _ActivationState()
		{
			_actCode = actCodeTextBox1.Text + actCodeTextBox2.Text + actCodeTextBox3.Text + actCodeTextBox4.Text;
			
			// 20 means all four 5-character boxes are full. Activation also needs a registration
			// name, a server account that can be impersonated, and no finished activation.
			if( 20 == _actCode.Length 
				&& 0 < regNameTextBox.Text.Length
				&& DVImpersonator.CanImpersonate() 
				&& !_finish )
			{
				activateButton.Enabled = true;
			}
			else
			{
				activateButton.Enabled = false;
			}
		}


		/// <summary>
		/// Return false if we can't activate due to invalid license.
		/// </summary>
		private bool _ValidateLicense()
		{
			SetWaitCursor();

			ActivityBar.ThreadSafeUIHelper.SetControlTextThreadSafe(this, statusLabel, "Retrieving license information from activation code...");
			
			// GetUseCount fills _useCount through the ref parameter. This runs on the UI thread,
			// so the window waits until it returns. On failure the wait state is lifted before the
			// error is shown.
			if (!_cypressLic.GetUseCount(regNameTextBox.Text, _actCode, ref _useCount))
			{
				EventLogger.WriteMessage("DMUses", _cypressLic.LastError, MessageType.Error);

				SetDefaultCursor();

				ActivityBar.ThreadSafeUIHelper.SetControlTextThreadSafe(this, statusLabel, "Invalid license.");

				ActivityBar.ThreadSafeUIHelper.DisplayThreadSafeMessageBox(this, _cypressLic.LastError, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);

				return false;
			}

			SetDefaultCursor();

			ActivityBar.ThreadSafeUIHelper.SetControlTextThreadSafe(this, usesTextBox, _useCount);

			return true;
		}


		/// <summary>
		/// Display the activation screen.
		/// </summary>
		private void _ActivateUI()
		{
			_previous = WizardState.Activate;

			ActivityBar.ThreadSafeUIHelper.SetControlTextThreadSafe(this, textLabel, _activationText);
			ActivityBar.ThreadSafeUIHelper.SetControlTextThreadSafe(this, usesTextBox, _useCount);
			ActivityBar.ThreadSafeUIHelper.SetControlTextThreadSafe(this, statusLabel, "");
		}

		/// <summary>
		/// Display the finish screen.
		/// </summary>
		private void _FinishUI(bool error)
		{
			ActivityBar.ThreadSafeUIHelper.ActivateFormThreadSafe(this);

			if(error)
			{
				ActivityBar.ThreadSafeUIHelper.SetControlTextThreadSafe(this, textLabel, _finishErrorText);
				ActivityBar.ThreadSafeUIHelper.SetControlForeColorThreadSafe(this, textLabel, Color.Red);
			}
			else
			{
				ActivityBar.ThreadSafeUIHelper.SetControlTextThreadSafe(this, textLabel, _finishSuccessText);
			}

			// Set on success only. In install mode, CloseForm treats Finish as complete and
			// starts the installer without asking.
			if(!error)
				_previous = WizardState.Finish;

			ActivityBar.ThreadSafeUIHelper.SetActiveControl(this, closeButton);

			// kill the status label text
			ActivityBar.ThreadSafeUIHelper.SetControlTextThreadSafe(this, statusLabel, "");
		}

		/// <summary>
		/// Display the activation code in the 5-character activation code boxes during drag-n-drop.
		/// </summary>
		/// <param name="actCode">The licence key serial number.</param>
		private void _DisplayActCode(string actCode)
		{
			// Accepts the code with or without dashes between groups. "ABCDE-FGHIJ-KLMNO-PQRST"
			// (23 characters) has groups at 0, 6, 12 and 18. "ABCDEFGHIJKLMNOPQRST" (20
			// characters) has them at 0, 5, 10 and 15. Anything shorter than 20 characters leaves
			// the boxes unchanged.
			if(actCode.Length < 20)
			{
				return;
			}

			ActivityBar.ThreadSafeUIHelper.SetControlTextThreadSafe(this, actCodeTextBox1, actCode.Substring(0, 5));

			// Where each group starts depends on whether a dash follows the group before it. The
			// three checks therefore look at the places a dash would occupy: 5, 11 and 17.
			if(actCode[5] == '-')
			{
				ActivityBar.ThreadSafeUIHelper.SetControlTextThreadSafe(this, actCodeTextBox2, actCode.Substring(6, 5));
			}
			else
			{
				ActivityBar.ThreadSafeUIHelper.SetControlTextThreadSafe(this, actCodeTextBox2, actCode.Substring(5, 5));
			}

			if(actCode[11] == '-')
			{
				ActivityBar.ThreadSafeUIHelper.SetControlTextThreadSafe(this, actCodeTextBox3, actCode.Substring(12, 5));
			}
			else
			{
				ActivityBar.ThreadSafeUIHelper.SetControlTextThreadSafe(this, actCodeTextBox3, actCode.Substring(10, 5));
			}

			if(actCode[17] == '-')
			{
				ActivityBar.ThreadSafeUIHelper.SetControlTextThreadSafe(this, actCodeTextBox4, actCode.Substring(18, 5));
			}
			else
			{
				ActivityBar.ThreadSafeUIHelper.SetControlTextThreadSafe(this, actCodeTextBox4, actCode.Substring(15, 5));
			}
		}

		/// <summary>
		/// This method provides an thread-specific work loop allows the
		/// ActivityBar to continue while other activities occur.
		/// </summary>
		public void DoActivity()
		{
			activityBar1.Segments = 16;

			// Runs on its own thread until _finish is set, then hides the bar.
			while(!_finish)
			{
				activityBar1.PerformActivity();
			}
			ActivityBar.ThreadSafeUIHelper.SetControlVisibleThreadSafe(this, activityBar1, false);
		}


		/// <summary>
		/// This method runs on a background thread to initialize.
		/// </summary>
		public void DoInitialization()
		{
			// Runs on _initThread, which Form1_Closing and ExitApplication may abort. The abort is
			// swallowed below. Any other failure shows its message and the error finish screen.
			try
			{
				// Check for DocuVault Installation
				ActivityBar.ThreadSafeUIHelper.SetControlTextThreadSafe(this, statusLabel, "Checking for existence of DocuVault installation...");
				// Nothing after this can work without an initialised licence object, so a failure
				// here exits the program.
				if( !_cypressLic.Initialize() )
				{
					ActivityBar.ThreadSafeUIHelper.DisplayThreadSafeMessageBox(this, _cypressLic.LastError, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
					// On the interface thread: called here, ExitApplication would abort this thread.
					Invoke(new MethodInvoker(ExitApplication));
					return;
				}

				// Arguments Parsing
				ActivityBar.ThreadSafeUIHelper.SetControlTextThreadSafe(this, statusLabel, "Parsing command line arguments...");
				string[] args = Environment.GetCommandLineArgs();
				// GetCommandLineArgs puts the program path at index 0, so args[1] is the first
				// real argument. "/i" is compared ignoring case. It must be followed by the source
				// folder and the DocuVault install folder as args[2] and args[3]; if either is
				// missing, the index error lands in the general catch below.
				if(args.Length > 1)
				{
					if(0 == String.Compare(args[1], "/i", true))
					{
						_installMode = true;
						XmlTextWriter writer = new XmlTextWriter("dmUses.xml", System.Text.Encoding.UTF8);
						XmlDocument doc = new XmlDocument();
						string installDir = args[2];
						// Drops one trailing backslash, so "C:\Media\DM\" becomes "C:\Media\DM".
						// CloseForm relies on this form to find the installer one level up.
						if(installDir[installDir.Length - 1] == '\\')
						{
							installDir = installDir.Remove(installDir.Length - 1, 1);
						}
						_dvInstallDir = args[3];
						doc.LoadXml("<dmUses><setup source=\"" + installDir + "\" installdir=\"" + _dvInstallDir + "\" /></dmUses>");
						doc.WriteTo(writer);
						writer.Flush();
						writer.Close();
					}
				}

				// Check for Presence of License in USB Slot
				ActivityBar.ThreadSafeUIHelper.SetControlTextThreadSafe(this, statusLabel, "Checking USB hardware key...");
				ActivityBar.ThreadSafeUIHelper.SetControlTextThreadSafe(this, statusLabel, "");
				_ActivateUI();
			}
			catch(ThreadAbortException)
			{
				// silently ignore
			}
			catch(Exception exp)
			{
				ActivityBar.ThreadSafeUIHelper.DisplayThreadSafeMessageBox(this, exp.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);

				_FinishUI(true);
			}
		}
		/// <summary>
		/// This method runs in the DMUses background thread, and connects
		/// and immediately disconnects from the DVA database.
		/// This step forces the .cdb database (license) files to
		/// be opened by the Cypress COM object within the DVA dll, which will
		/// be necessary for subsequent steps.
		/// </summary>
		private void _ConnectDVA()
		{
			CypressDVAClass cypressDVA = new CypressDVAClass();

			try
			{
				// DisconnectDB runs in finally, so a failed connect still disconnects. The
				// connect's exception still reaches the caller.
				cypressDVA.ConnectDB(_DvConnectionLocalhost);
			}
			finally
			{
				cypressDVA.DisconnectDB();
			}
		}


		/// <summary>
		/// This method applies the key update file that contains
		/// a key definition that supports the use of named licensing.
		/// </summary>
		private void ApplyCypress60Update()
		{
			ApplyUpdateToKey(true, "Tb_customer_key_6.0_install.dat");
		}
		/// <summary>
		/// This method actually applies an update to a key, with an
		/// option to convert the key for named licensing.
		/// It calls the hub_service utility in the Server folder of the
		/// DocuVault install directory and passes the name of an
		/// update file in the Server folder.  If the update succeeded and
		/// named licensing is requested, the Cypress service is started,
		/// the database is connected and disconnected, and the service is
		/// stopped again.
		/// </summary>
		private void ApplyUpdateToKey(bool applyNamedLicense, string nameOfUpdateFile)
		{
			ActivityBar.ThreadSafeUIHelper.SetControlTextThreadSafe(this, statusLabel, "Updating key...");
			string serverDVdir		 = String.Format(@"{0}\Server\",_dvInstallDir);
			string utilPath			 = String.Format(@"""{0}hub_service.exe""",serverDVdir);
			string updateFilePath    = String.Format(CultureInfo.InvariantCulture, @"""{0}{1}""", serverDVdir, nameOfUpdateFile);
			string p				 = "";
			try
			{
				using (Process process = new Process())
				{
					process.StartInfo.FileName = utilPath;
					process.StartInfo.Arguments = string.Format("-update_key {0}", updateFilePath);
					process.StartInfo.CreateNoWindow = true;
					process.StartInfo.UseShellExecute = false;
					process.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
					process.StartInfo.RedirectStandardOutput = true;
					process.Start();
					// The whole output is read before WaitForExit, so the child cannot stall on a
					// full output pipe while this thread waits for it.
					p = process.StandardOutput.ReadToEnd();
					process.WaitForExit();
				}
			}
			catch (Exception exc)
			{
				EventLogger.LogException(exc);
				string message = string.Format(CultureInfo.InvariantCulture, "Could not update key:  {0}.", exc.Message);
				ActivityBar.ThreadSafeUIHelper.DisplayThreadSafeMessageBox(this, message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
				ExitApplication();
			}
			// The outcome is taken from the tool's text output, not its exit code. "ERROR: 25"
			// (already updated) and "ERROR: 29" (update not allowed) are not fatal. Any other
			// output ends the program.
			if (p.IndexOf("Key update completed successfully.") != -1)
			{
				string eventMsg = string.Format(System.Threading.Thread.CurrentThread.CurrentCulture, _msgKeyUpdated, updateFilePath);
				EventLogger.WriteMessage(_appName, eventMsg, MessageType.Information);
			    if (applyNamedLicense)
			    {
			        _cypressLic.StartService(_cypressServiceName);
			        _ConnectDVA();
			        _cypressLic.StopService(_cypressServiceName);
			    }
			}
			else if (p.IndexOf("ERROR: 25") != -1)
			{
				EventLogger.WriteMessage(_appName, _msgKeyAlreadyUpdated, MessageType.Information);
				ActivityBar.ThreadSafeUIHelper.SetControlTextThreadSafe(this, statusLabel, _msgKeyAlreadyUpdated);
				// Keeps the status text on screen for a second before the next step overwrites it.
				System.Threading.Thread.Sleep(1000);
			}
			else if (p.IndexOf("ERROR: 29") != -1)
			{
				EventLogger.WriteMessage(_appName, _msgKeyUpdateNotAllowed, MessageType.Information);
				ActivityBar.ThreadSafeUIHelper.SetControlTextThreadSafe(this, statusLabel, _msgKeyUpdateNotAllowed);
				System.Threading.Thread.Sleep(1000);
			}
			else
			{
				string message = string.Format(CultureInfo.InvariantCulture, _msgKeyNotUpdated, p);
				EventLogger.WriteMessage(_appName, message, MessageType.Error);
				ActivityBar.ThreadSafeUIHelper.DisplayThreadSafeMessageBox(this, message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
				ExitApplication();
			}
		}

		/// <summary>
		/// Use these variables to disable all fields passively
		/// </summary>
		private bool uiDisabled = false;

		/// <summary>
		/// These booleans remember whether particular states were enable prior to disableAll being called
		/// </summary>
		bool oldUNameTxtEnabledState = false;
		bool oldPwdTextEnabledState = false;
		bool oldBrowseButtonEnabledState = false;
		bool oldOkButtonEnabledState = false;
		bool oldHelpBtnEnabledState = false;

		bool oldRegNameTextBoxState = false;
		bool oldActCodeTextBox1EnabledState = false;
		bool oldActCodeTextBox2EnabledState = false;
		bool oldActCodeTextBox3EnabledState = false;
		bool oldActCodeTextBox4EnabledState = false;
		bool oldUsesTextBoxEnabledState = false;
		bool oldActivateButtonEnabledState = false;
		bool oldCloseButtonEnabledState = false;

		bool oldBackButtonEnabledState = false;
		bool oldNextButtonEnabledState = false;

		/// <summary>
		/// Saves the old state and disables all fields that might allow further user input.  While this is not a cancelable operation
		/// and it happens relatively quickly, it still may be required to prevent the underlying form from being closed during certain times
		/// in the processing.
		/// </summary>
		private void disableAll()
		{
			// Disable underlying fields
			uiDisabled = true;
			// The snapshot is overwritten on every call, so calls must alternate with enableAll. A
			// second disableAll before enableAll would record every control as disabled, and
			// enableAll would then leave them all off.
			oldUNameTxtEnabledState = uNameTxt.Enabled;
			oldPwdTextEnabledState = pwdTxt.Enabled;
			oldBrowseButtonEnabledState = BrowseBtn.Enabled;
			oldOkButtonEnabledState = okBtn.Enabled;
			oldHelpBtnEnabledState = helpBtn.Enabled;

			oldRegNameTextBoxState = regNameTextBox.Enabled;
			oldActCodeTextBox1EnabledState = actCodeTextBox1.Enabled;
			oldActCodeTextBox2EnabledState = actCodeTextBox2.Enabled;
			oldActCodeTextBox3EnabledState = actCodeTextBox3.Enabled;
			oldActCodeTextBox4EnabledState = actCodeTextBox4.Enabled;
			oldUsesTextBoxEnabledState = usesTextBox.Enabled;
			oldActivateButtonEnabledState = activateButton.Enabled;
			oldCloseButtonEnabledState = closeButton.Enabled;

			oldBackButtonEnabledState = backButton.Enabled;
			oldNextButtonEnabledState = nextButton.Enabled;

			ActivityBar.ThreadSafeUIHelper.SetControlEnabledThreadSafe(this, uNameTxt, false);
			ActivityBar.ThreadSafeUIHelper.SetControlEnabledThreadSafe(this, pwdTxt, false);
			ActivityBar.ThreadSafeUIHelper.SetControlEnabledThreadSafe(this, BrowseBtn, false);
			ActivityBar.ThreadSafeUIHelper.SetControlEnabledThreadSafe(this, okBtn, false);
			ActivityBar.ThreadSafeUIHelper.SetControlEnabledThreadSafe(this, helpBtn, false);

			ActivityBar.ThreadSafeUIHelper.SetControlEnabledThreadSafe(this, regNameTextBox, false);
			ActivityBar.ThreadSafeUIHelper.SetControlEnabledThreadSafe(this, actCodeTextBox1, false);
			ActivityBar.ThreadSafeUIHelper.SetControlEnabledThreadSafe(this, actCodeTextBox2, false);
			ActivityBar.ThreadSafeUIHelper.SetControlEnabledThreadSafe(this, actCodeTextBox3, false);
			ActivityBar.ThreadSafeUIHelper.SetControlEnabledThreadSafe(this, actCodeTextBox4, false);
			ActivityBar.ThreadSafeUIHelper.SetControlEnabledThreadSafe(this, usesTextBox, false);
			ActivityBar.ThreadSafeUIHelper.SetControlEnabledThreadSafe(this, activateButton, false);
			ActivityBar.ThreadSafeUIHelper.SetControlEnabledThreadSafe(this, closeButton, false);

			ActivityBar.ThreadSafeUIHelper.SetControlEnabledThreadSafe(this, backButton, false);
			ActivityBar.ThreadSafeUIHelper.SetControlEnabledThreadSafe(this, nextButton, false);
		}

		/// <summary>
		/// This method requests all the seats in the key under the
		/// name of this host.
		/// The paired operations are:  connect-to-server, new-named-
		/// licence, disconnect-from-server.
		/// One issue is that we need to check for an exception occurring.
		/// </summary>
		private void ClaimNamedLicense()
		{
			// The Cypress service must be running for the licence request.
			_cypressLic.StartService(_cypressServiceName);

			CypressDVAClass cypressDVA = new CypressDVAClass();

			// A COM error from the API call is logged; the connection is closed
			// and the service stopped in any case.
			try
			{
				cypressDVA.ConnectDB(_DvConnectionLocalhost);

				// The licence is claimed under the name DNS returns for this host, which can be
				// fully qualified. It is not Environment.MachineName.
				string hostname = Dns.GetHostEntry(Dns.GetHostName()).HostName;
				cypressDVA.NewNamedLicense(hostname);
			}
			catch (System.Runtime.InteropServices.COMException e)
			{
				// Only COM errors are absorbed here, so activation goes on after them. Any other
				// exception reaches DoActivation's catch and ends with the error screen.
				Trace.WriteLine(@"In COMEXCP::ClaimNamedLicense API call " + e.Message);
				cypressDVA.DisconnectDB();
				_cypressLic.StopService(_cypressServiceName);
			}
			finally
			{
				cypressDVA.DisconnectDB();
				_cypressLic.StopService(_cypressServiceName);
			}
		}

		private void enableAll()
		{
			uiDisabled = false;
			ActivityBar.ThreadSafeUIHelper.SetControlEnabledThreadSafe(this, uNameTxt, oldUNameTxtEnabledState);
			ActivityBar.ThreadSafeUIHelper.SetControlEnabledThreadSafe(this, pwdTxt, oldPwdTextEnabledState);
			ActivityBar.ThreadSafeUIHelper.SetControlEnabledThreadSafe(this, BrowseBtn, oldBrowseButtonEnabledState);
			ActivityBar.ThreadSafeUIHelper.SetControlEnabledThreadSafe(this, okBtn, oldOkButtonEnabledState);
			ActivityBar.ThreadSafeUIHelper.SetControlEnabledThreadSafe(this, helpBtn, oldHelpBtnEnabledState);

			ActivityBar.ThreadSafeUIHelper.SetControlEnabledThreadSafe(this, regNameTextBox, oldRegNameTextBoxState);
			ActivityBar.ThreadSafeUIHelper.SetControlEnabledThreadSafe(this, actCodeTextBox1, oldActCodeTextBox1EnabledState);
			ActivityBar.ThreadSafeUIHelper.SetControlEnabledThreadSafe(this, actCodeTextBox2, oldActCodeTextBox2EnabledState);
			ActivityBar.ThreadSafeUIHelper.SetControlEnabledThreadSafe(this, actCodeTextBox3, oldActCodeTextBox3EnabledState);
			ActivityBar.ThreadSafeUIHelper.SetControlEnabledThreadSafe(this, actCodeTextBox4, oldActCodeTextBox4EnabledState);
			ActivityBar.ThreadSafeUIHelper.SetControlEnabledThreadSafe(this, usesTextBox, oldUsesTextBoxEnabledState);
			ActivityBar.ThreadSafeUIHelper.SetControlEnabledThreadSafe(this, activateButton, oldActivateButtonEnabledState);
			ActivityBar.ThreadSafeUIHelper.SetControlEnabledThreadSafe(this, closeButton, oldCloseButtonEnabledState);

			ActivityBar.ThreadSafeUIHelper.SetControlEnabledThreadSafe(this, backButton, oldBackButtonEnabledState);
			ActivityBar.ThreadSafeUIHelper.SetControlEnabledThreadSafe(this, nextButton, oldNextButtonEnabledState);
		}

		/// <summary>
		/// This method claims the named licenses, activates the key with the
		/// registration name and activation code, and then restarts the services.
		/// </summary>
		public void DoActivation()
		{
			try
			{
				// These are disabled before SetWaitCursor takes its snapshot. SetDefaultCursor in
				// the finally block then restores them as disabled, so the registration fields
				// stay locked after any activation attempt.
				ActivityBar.ThreadSafeUIHelper.SetControlEnabledThreadSafe(this, regNameTextBox, false);
				ActivityBar.ThreadSafeUIHelper.SetControlEnabledThreadSafe(this, actCodeTextBox1, false);
				ActivityBar.ThreadSafeUIHelper.SetControlEnabledThreadSafe(this, actCodeTextBox2, false);
				ActivityBar.ThreadSafeUIHelper.SetControlEnabledThreadSafe(this, actCodeTextBox3, false);
				ActivityBar.ThreadSafeUIHelper.SetControlEnabledThreadSafe(this, actCodeTextBox4, false);
				ActivityBar.ThreadSafeUIHelper.SetControlEnabledThreadSafe(this, activateButton, false);

				SetWaitCursor();

				// The named licenses are claimed here because this is
				// needed in both update and non-update scenarios.
				ClaimNamedLicense();

				ActivityBar.ThreadSafeUIHelper.SetControlTextThreadSafe(this, statusLabel, "Activation in progress...");

				// Activate with the Cypress API
				if( _cypressLic.Activate(regNameTextBox.Text, _actCode) )
				{
					// Stop Cypress for Changes to retain
					ActivityBar.ThreadSafeUIHelper.SetControlTextThreadSafe(this, statusLabel, "Stopping DocuVault service...");
					_cypressLic.StopService(_cypressServiceName);
                    _cypressLic.StopService("TSRemoteTargetService");
					// Re-activate Server Processes
					ActivityBar.ThreadSafeUIHelper.SetControlTextThreadSafe(this, statusLabel, "Starting DocuVault service...");
					_cypressLic.StartService(_cypressServiceName);
                    _cypressLic.StartService("TSRemoteTargetService");
					_FinishUI(false);
				}
				else
				{
					EventLogger.WriteMessage("DMUses", _cypressLic.LastError, MessageType.Error);
					ActivityBar.ThreadSafeUIHelper.DisplayThreadSafeMessageBox(this, _cypressLic.LastError, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
					_FinishUI(true);
				}
			}
			catch(Exception)
			{
				_FinishUI(true);
			}
			finally
			{
				// Set in every outcome. It ends the DoActivity loop and stops _ActivationState
				// from enabling Activate again.
				_finish = true;
				SetDefaultCursor();
			}
		}

		/// <summary>
		/// The main program which acts as our welcome of the activation UI.
		/// </summary>
		[STAThread]
		static void Main() 
		{
			try
			{	
				AssemblyResolver.AddResolvePath("tspath://shared");
				AssemblyResolver.Enabled = true;
				Application.Run(new MainUI()); 
			}
			catch(Exception e)
			{
				// Errors from building the form or from the message loop are only logged, and the
				// process then ends.
				EventLogger.LogException(e);
			}
		}

		/// <summary>
		/// Check to see if the process is running in the context of Terminal Services.
		/// </summary>
		private bool Is_Terminal_Services()
		{
			win32.OSVERSIONINFOEX osVersion = new win32.OSVERSIONINFOEX();

			// Zeroed first and the size set afterwards, because GetVersionEx reads
			// dwOSVersionInfoSize to tell which structure it was given, and zeroing would clear
			// it.
			win32.ZeroMemory(ref osVersion, Marshal.SizeOf(osVersion));

			osVersion.dwOSVersionInfoSize = Marshal.SizeOf(osVersion);

			const int VER_SUITE_TERMINAL  = 0x00000010;
			const int VER_SUITE_SINGLEUSERTS = 0x00000100;

			bool isTerminalServices = false;

			// True only for a multi-session terminal server: the terminal bit set and the
			// single-user bit clear. A machine allowing a single remote session sets both bits and
			// gets false.
			if(win32.GetVersionEx(ref osVersion) &&
				(osVersion.wSuiteMask & VER_SUITE_TERMINAL) == VER_SUITE_TERMINAL &&
				(osVersion.wSuiteMask & VER_SUITE_SINGLEUSERTS) != VER_SUITE_SINGLEUSERTS)		  
			{
				isTerminalServices = true;
			}
	
			return isTerminalServices;
		}
			

		/// <summary>
		/// Windows API references.
		/// </summary>
		public class win32
		{
			/// <summary>
			/// Field order and widths must match the native Unicode layout: five ints (20 bytes),
			/// 128 UTF-16 characters (256 bytes), three ushorts (6 bytes) and two bytes, 284 bytes
			/// in all.
			/// </summary>
			[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)] 
			public struct  OSVERSIONINFOEX 
			{
				public int dwOSVersionInfoSize; 
				public int dwMajorVersion; 
				public int dwMinorVersion; 
				public int dwBuildNumber; 
				public int dwPlatformId;
	    
				[MarshalAs(UnmanagedType.ByValTStr, SizeConst=128)]  
				public string szCSDVersion;

				public ushort  wServicePackMajor; 
				public ushort  wServicePackMinor; 
				public ushort  wSuiteMask; 
				public byte wProductType; 
				public byte wReserved; 			
			}

			[DllImport("Kernel32.dll", EntryPoint = "RtlZeroMemory")] 
			public static extern void ZeroMemory ([In] ref OSVERSIONINFOEX dest, int size); 

			[DllImport("kernel32.dll", EntryPoint = "GetVersionEx", CharSet = CharSet.Unicode)] 
			public static extern bool GetVersionEx (ref OSVERSIONINFOEX osvi);
		}

		/// <summary>
		/// The user dropped a *.dmv license key file on the registration name field.
		/// </summary>
		private void regNameTextBox_DragDrop(object sender, System.Windows.Forms.DragEventArgs e)
		{
			if(e.Data.GetDataPresent(DataFormats.FileDrop))
			{
				try
				{
					object fileData = e.Data.GetData(DataFormats.FileDrop);
					// Only the first dropped file is read.
					string filePath = (string)((Array)fileData).GetValue(0);

                    XmlTextReader reader = new XmlTextReader(filePath);
                    // With no resolver, DTDs or external entities named in the file are not
                    // fetched.
                    reader.XmlResolver = null;
                    XmlDocument doc = new XmlDocument();
                    doc.Load(reader);

                    // Expects a dmUses/Registration element whose first attribute is the
                    // registration name and second is the activation code; the position counts,
                    // not the attribute name. A missing element or attribute throws and is shown
                    // in the message box below.
                    string registrationName = doc.SelectSingleNode("//dmUses/Registration").Attributes[0].Value;
                    ActivityBar.ThreadSafeUIHelper.SetControlTextThreadSafe(this, regNameTextBox, registrationName);
                    
                    _DisplayActCode(doc.SelectSingleNode("//dmUses/Registration").Attributes[1].Value);
				}
				catch(Exception exp)
				{
					MessageBox.Show(this, exp.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
			}
		}

		/// <summary>
		/// Allow the user to drag-n-drop with this control
		/// </summary>
		private void regNameTextBox_DragEnter(object sender, System.Windows.Forms.DragEventArgs e)
		{
			if(e.Data.GetDataPresent(DataFormats.FileDrop))
			{
				// Without this the effect stays None and the drop is refused.
				e.Effect = DragDropEffects.Copy;
			}
		}

		/// <summary>
		/// When the user attempts to close the dialog, stop the initialization thread.
		/// </summary>
		private void Form1_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			_finish = true;

			// Only a thread in the Running state is aborted; one that has finished or is waiting
			// is left alone.
			if(_initThread.ThreadState == System.Threading.ThreadState.Running)
			{
				_initThread.Abort();
			}
		}
		
		/// <summary>
		/// When the user has loaded the dialog, start the initialization thread.
		/// </summary>
		private void Form1_Load(object sender, System.EventArgs e)
		{
			// Initialisation runs off the UI thread, so every control change it makes goes through
			// ThreadSafeUIHelper.
			_initThread = new Thread(new ThreadStart(this.DoInitialization));
			_initThread.Priority = System.Threading.ThreadPriority.BelowNormal;
			_initThread.Start();
		}

		private void regNameTextBox_TextChanged(object sender, System.EventArgs e)
		{
			_ActivationState();
		}

		private void actCodeTextBox1_TextChanged(object sender, System.EventArgs e)
		{
			_ActivationState();
		}

		private void actCodeTextBox2_TextChanged(object sender, System.EventArgs e)
		{
			_ActivationState();
		}

		private void actCodeTextBox3_TextChanged(object sender, System.EventArgs e)
		{
			_ActivationState();
		}

		private void actCodeTextBox4_TextChanged(object sender, System.EventArgs e)
		{
			_ActivationState();
		}
		
		private void applyLoginInformation()
		{
			ActivityBar.ThreadSafeUIHelper.SetControlEnabledThreadSafe(this, okBtn, false);
            ActivityBar.ThreadSafeUIHelper.SetControlVisibleThreadSafe(this, statusLbl, true);
			ActivityBar.ThreadSafeUIHelper.SetControlTextThreadSafe(this, statusLbl, "Restarting DocuVault service...");
            Thread regThread = new Thread(new ThreadStart(this.DoRestartService));
            regThread.Priority = System.Threading.ThreadPriority.BelowNormal;
            regThread.Start();
			// The baseline moves to the new values as soon as the restart starts, not when it
			// succeeds, so Apply stays off until the next edit.
			oldNamePwd = currentNamePasswordStringConcat();
		}
		private void okBtn_Click(object sender, System.EventArgs e)
		{
			applyLoginInformation();
		}
		
		/// <summary>
		/// Enable the next button if the Dv Server is Impersonatable
		/// </summary>
		private void checkNextButtonEnabledState()
		{
			bool dvServerCanImpersonate = DVImpersonator.CanImpersonate();
			
			// Also written into the snapshot, so a later enableAll restores Next to this freshly
			// checked value rather than to the state saved by disableAll.
			oldNextButtonEnabledState = dvServerCanImpersonate;
			
			ActivityBar.ThreadSafeUIHelper.SetControlEnabledThreadSafe(this, nextButton, dvServerCanImpersonate);
		}
		private void DoRestartService()
		{
			SetWaitCursor();
			ActivityBar.ThreadSafeUIHelper.SetControlTextThreadSafe(this, statusLbl, "Restarting DocuVault service...");
            Thread activity = new Thread(new ThreadStart(this.DoActivity));
            activity.Priority = System.Threading.ThreadPriority.BelowNormal;
            activity.Start();
			
			string[] sa = uNameTxt.Text.Trim().Split('\\');
			if(sa.GetLength(0)<2)
			{
				string msg="Enter user name as domain\\username";
				MessageBox.Show(msg, "DocumentManagement", 
				           MessageBoxButtons.OK, MessageBoxIcon.Error);
				ActivityBar.ThreadSafeUIHelper.SetControlVisibleThreadSafe(this, statusLbl, false);
				ActivityBar.ThreadSafeUIHelper.SetControlVisibleThreadSafe(this, activityBar1, false);
				checkNextButtonEnabledState();
				SetDefaultCursor();
				ActivityBar.ThreadSafeUIHelper.SetActiveControl(this, uNameTxt);
				return;
			}
			
			string account = sa[1];
			string domain  = sa[0];
			
			
			// ".\svc" means a local account. The rewritten domain is used only for the check
			// below; the service is started with the name as typed.
			if (domain.Equals("."))
			{
				domain = Environment.MachineName;
			}
			
			// A local account while the accounting server is elsewhere gets a warning, but the
			// restart still goes ahead.
			if(domain.Equals(Environment.MachineName) && !Locator.IsDVAndAccountingServerSame())
			{
				ActivityBar.ThreadSafeUIHelper.DisplayThreadSafeMessageBox(this, dmUses.Resources.DMUses.msgAcctngSvrAndDVSvr, 
				                                                           dmUses.Resources.DMUses.strDMTitle, 
				                                                           MessageBoxButtons.OK, 
				                                                           MessageBoxIcon.Warning, 
				                                                           MessageBoxDefaultButton.Button1, 
				                                                           (MessageBoxOptions)0, 
				                                                          "DMuses.chm",
				                                                          HelpNavigator.Topic, 
				                                                          "DMUSES.CHM::/Domain_Account.htm");
			}
			
			long res = 0;
			// A non-zero result is logged and the restart continues.
			res = LsaUtility.SetRight(account, "SeServiceLogonRight");
			if (res != 0)
			{
				EventLogger.WriteMessage(_appName, dmUses.Resources.DMUses.msgLogonasServiceFailed + " (" + res.ToString() + ")", MessageType.Error);
			}
			
			StartService ss = new StartService();
			ss.Start(uNameTxt.Text.Trim(), pwdTxt.Text);
			
			_ActivationState();
			
			ActivityBar.ThreadSafeUIHelper.SetControlVisibleThreadSafe(this, statusLbl, false);
			ActivityBar.ThreadSafeUIHelper.SetControlVisibleThreadSafe(this, activityBar1, false);
			ActivityBar.ThreadSafeUIHelper.SetControlEnabledThreadSafe(this, registrationPanel, true);
			
			// Called before SetDefaultCursor so that the restored Next state reflects whether the
			// new account can be impersonated.
			checkNextButtonEnabledState();
			SetDefaultCursor();
			ActivityBar.ThreadSafeUIHelper.SetActiveControl(this, nextButton);
		}
		private void BrowseBtn_Click(object sender, System.EventArgs e)
		{
				try
				{
					Sage.ApplicationServices.UI.UsersList userList = new Sage.ApplicationServices.UI.UsersList();
					
					DialogResult result = userList.ShowDialog();
					
					// On Cancel or any error the user name box is left as it was.
					if(result == DialogResult.OK)
						uNameTxt.Text = userList.SelectedUser;
				}
				catch(Sage.Network.tsNetworkException tsExec)
				{
					Sage.Diagnostics.EventLogger.LogException(tsExec);
				}
				catch(Exception exp)
				{
					Sage.Diagnostics.EventLogger.LogException(exp);
				}
		}
		private void label3_Click(object sender, System.EventArgs e)
		{
			
		}
		private void statusLabel_Click(object sender, System.EventArgs e)
		{
			
		}
		private void helpBtn_Click(object sender, System.EventArgs e)
		{	
			// Resolved against the current directory, which need not be the program's folder.
			string userManual = System.IO.Path.Combine(Environment.CurrentDirectory, "DMUses.chm");
			_helpProvider.ShowHelpPage(this, userManual, "DMUses.htm");
		}

		/// <summary>
		/// Test name & password
		/// </summary>
		private bool nameOrPasswordHasChanged()
		{
			return ! oldNamePwd.Equals(currentNamePasswordStringConcat());
		}
		private void pwdTxt_TextChanged(object sender, System.EventArgs e)
		{
			// Only ever enables Apply. The user name handler both enables and disables it.
			if (nameOrPasswordHasChanged())
				okBtn.Enabled = true;
		}

		private String oldNamePwd = "";
		private void uNameTxt_TextChanged(object sender, System.EventArgs e)
		{
			ActivityBar.ThreadSafeUIHelper.SetControlEnabledThreadSafe(this, okBtn, nameOrPasswordHasChanged());
		}

		private void backButton_Click(object sender, System.EventArgs e)
		{
			// Both panels sit at the same position. BringToFront picks the visible one, and the
			// other is disabled so Tab cannot reach its controls.
			ActivityBar.ThreadSafeUIHelper.SetControlEnabledThreadSafe(this, adminSetupPanel, true);
			ActivityBar.ThreadSafeUIHelper.BringToFront(this, adminSetupPanel);
			ActivityBar.ThreadSafeUIHelper.SetControlEnabledThreadSafe(this, registrationPanel, false);
			ActivityBar.ThreadSafeUIHelper.SetControlEnabledThreadSafe(this, backButton, false);
			checkNextButtonEnabledState();
			ActivityBar.ThreadSafeUIHelper.SetControlFocusThreadSafe(this, uNameTxt);
		}

		private void nextButtonClick(object sender, System.EventArgs e)
		{
			// Next is turned off on the registration page; Back re-evaluates it from the
			// impersonation check.
			ActivityBar.ThreadSafeUIHelper.SetControlEnabledThreadSafe(this, registrationPanel, true);
			ActivityBar.ThreadSafeUIHelper.BringToFront(this, registrationPanel);
			ActivityBar.ThreadSafeUIHelper.SetControlEnabledThreadSafe(this, adminSetupPanel, false);
			ActivityBar.ThreadSafeUIHelper.SetControlEnabledThreadSafe(this, nextButton, false);
			ActivityBar.ThreadSafeUIHelper.SetControlEnabledThreadSafe(this, backButton, true);
			ActivityBar.ThreadSafeUIHelper.SetControlFocusThreadSafe(this, regNameTextBox);
		}
		/// <summary>
		/// This method exits the application.  It stops the init thread first and then
		/// calls Application.Exit().  The exitOK flag records that the application is being
		/// exited through this method, so that FormClosing lets the close proceed.
		/// </summary>
		private void ExitApplication()
		{
			_finish = true;
			if(_initThread.ThreadState == System.Threading.ThreadState.Running)
			{
				_initThread.Abort();
			}
			
			// This is here because initThread.abort leads to a thread exception, which means
			// the Form closing will not be allowed right now.  We need to have the actual desired application
			// exit operation, not a simple closure of the single window.  So we pass this as a flag +
			// check it below.
			exitOK = true;
			Application.Exit();
		}
		private bool exitOK = false;
		
		/// <summary>
		/// This method is the generic method of closing the form.  The exception for the current
		/// version is when the user wants to launch the DocuVault installation.  Otherwise, we simply
		/// call our exit application method.
		/// </summary>
		private void CloseForm()
		{
			// We should always go through this method twice if we stop the initThread because
			// the initThread.abort causes an exception to be thrown.  This flag will
			// take care of that.
			if(isClosing)
			{
				return;
			}
			isClosing = true;

			// In install mode under Terminal Services the installation is not continued from here.
			if(_installMode)
			{
				if(Is_Terminal_Services())
				{
					ExitApplication();
					return;
				}
				// We also have to be sure that the user actually registers before trying anything, so that no problem occurs on the move to actual installation
				else if(_previous != WizardState.Finish)
				{
					DialogResult result = ActivityBar.ThreadSafeUIHelper.DisplayThreadSafeMessageBox(this, 
						"Activation is not complete.  Closing this window will stop the installation.\n\n"
						+ "Do you want to quit?\n\nClick Yes to terminate the installation.\nClick No to return to the activation window.",
						this.Text, 
						MessageBoxButtons.YesNo, 
						MessageBoxIcon.Question);
					if(result == DialogResult.Yes)
					{
						ExitApplication();
						return;
					}
				}
				else
				{
					// dmUses.xml was written by DoInitialization in /i mode, and it is read back
					// from the same path relative to the working directory.
					XmlTextReader reader = new XmlTextReader("dmUses.xml");
					XmlDocument doc = new XmlDocument();
					doc.Load(reader);
					XmlNode node = doc.SelectSingleNode("//dmUses/setup");
					string installDir = node.Attributes["source"].Value;
					reader.Close();
					using(Process instproc = new Process())
					{
						// The source folder was stored without a trailing backslash, so
						// GetDirectoryName yields its parent. For example, "C:\Media\DM" gives
						// "C:\Media\Install.exe".
						instproc.StartInfo.FileName = System.IO.Path.GetDirectoryName(installDir) + @"\Install.exe";
						instproc.StartInfo.CreateNoWindow = true;
						instproc.StartInfo.UseShellExecute = true;
						try
						{
							instproc.Start();
						}
						catch(Exception)
						{
							// Do nothing, should have logged in install.
						}
					}
					ExitApplication();
					return;
				}
			}
			else
			{
				ExitApplication();
				return;
			}

			// Reached only when the user chose to stay, so the next close attempt runs the checks
			// again.
			isClosing = false;
		}

		private void closeButton_Click(object sender, System.EventArgs e)
		{
			CloseForm();
		}

		private void MainUI_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
		{
			// While a background step holds the UI disabled, the window cannot be closed.
			if (uiDisabled)
			{
				e.Cancel = true;
				return;
			}
			CloseForm();
			// Only ExitApplication sets exitOK, so a close that CloseForm turns back is cancelled
			// here. Application.Exit raises FormClosing a second time. On that pass isClosing is
			// still true, CloseForm returns at once, and the close goes through.
			if (!exitOK)
			{
				e.Cancel = true;
			}			
		}

		private void pwdTxt_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			// Catch the user hitting the Enter key while on the Apply button
			if (e.KeyCode == Keys.Return && okBtn.Enabled)
			{
				applyLoginInformation();
			}
		}

		private bool isClosing = false;

		/// <summary>
		/// Prepare to Activate and start the activity and activation threads
		/// </summary>
		private void activate()
		{
			// Ensure key is valid
			if( false == _ValidateLicense() )
			{
				return;
			}
			
			// The activity thread animates the bar until DoActivation sets _finish in its finally
			// block.
			Thread activity = new Thread(new ThreadStart(this.DoActivity));
			activity.Priority = System.Threading.ThreadPriority.BelowNormal;
			activity.Start();

			Thread activationThread = new Thread(new ThreadStart(this.DoActivation));
			activationThread.Priority = System.Threading.ThreadPriority.BelowNormal;
			activationThread.Start();
		}
		private void activateButton_Click(object sender, System.EventArgs e)
		{
			activate();
		}
		
		/// <summary>
		/// Complicated keyboard handler here serves to change focus between the 5 letter code boxes and make dealing with 
		/// uppercase/lowercase issues
		/// </summary>
		private void actCodeTextBox1_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			// Right arrow at the end of a group moves to the start of the next group, so the four
			// boxes navigate like one field.
			if(this.actCodeTextBox1.SelectionStart == this.actCodeTextBox1.Text.Length && e.KeyCode == Keys.Right)
			{
				this.actCodeTextBox2.Focus();
				this.actCodeTextBox2.SelectionStart = 0;
			}

			// Only A to Z (65 to 90) and the top-row digits 0 to 9 (48 to 57) carry input over to
			// the next box. Shift with a digit is excluded because it types a symbol. Numeric
			// keypad keys have other codes and are not carried over.
			bool alphaKey = ( ( (int) e.KeyCode ) >= 65 ) && ( ( (int) e.KeyCode ) <= 90 );
			bool digitKey = (!e.Shift) && ( ( ( (int) e.KeyCode ) >= 48 ) && ( ( (int) e.KeyCode ) <= 57 ) );
			if( alphaKey || digitKey )
			{
				// When this box is full and the caret is at its end, the keystroke is marked
				// handled and focus moves on. The character is appended to the next box only if
				// that box is empty. Setting Text raises TextChanged, which re-runs
				// _ActivationState.
				if( this.actCodeTextBox1.Text.Length == 5 && actCodeTextBox1.SelectionStart == 5 )
				{
					e.Handled = true;
					this.actCodeTextBox2.Focus();
					if( this.actCodeTextBox2.Text.Length == 0 )
					{
						// lowercase letter unless Shift is held
						if( !e.Shift && ( (int) e.KeyCode >= 65 ) && ( (int) e.KeyCode <= 90 ) )
						{
							// Adding 32 to an upper-case key code gives the lower-case letter, so
							// 'C' (67) becomes 'c' (99). With Shift held the upper-case character
							// is kept.
							this.actCodeTextBox2.Text += ((char) (e.KeyValue - 65 + 97));
						}
						else
						{
							this.actCodeTextBox2.Text += (char) e.KeyValue;
						}
						this.actCodeTextBox2.SelectionStart = 1;
					}
				}
			}
		}
		private void actCodeTextBox2_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if(this.actCodeTextBox2.SelectionStart == this.actCodeTextBox2.Text.Length && e.KeyCode == Keys.Right)
			{
				this.actCodeTextBox3.Focus();
				this.actCodeTextBox3.SelectionStart = 0;
			}

			// Backspace or Left at the start of a group, or Backspace in an empty group, moves to
			// the end of the previous group. Only focus moves; no character of the previous group
			// is removed here.
			bool bBackspaceConditions = ( actCodeTextBox2.SelectionStart == 0 && ( e.KeyCode == Keys.Back || e.KeyCode == Keys.Left ) ) ||
				                        ( actCodeTextBox2.Text.Length == 0 && e.KeyCode == Keys.Back);
			if( bBackspaceConditions )
			{
				actCodeTextBox1.Focus();
				actCodeTextBox1.SelectionStart = actCodeTextBox1.Text.Length;
			}

			bool alphaKey = ((int) e.KeyCode >= 65) && ((int) e.KeyCode <= 90);
			bool digitKey = (!e.Shift) && ( ( ( (int) e.KeyCode ) >= 48 ) && ( ( (int) e.KeyCode ) <= 57 ) );
			if( alphaKey || digitKey )
			{
				if(this.actCodeTextBox2.Text.Length == 5 && actCodeTextBox2.SelectionStart == 5)
				{
					e.Handled = true;
					this.actCodeTextBox3.Focus();
					if(this.actCodeTextBox3.Text.Length == 0)
					{
						if( !e.Shift && ( (int) e.KeyCode >= 65 ) && ( (int) e.KeyCode <= 90 ) )
						{
							// Same lower-case mapping as in the first box, 67 to 99 for 'C'.
							this.actCodeTextBox3.Text += ((char) (e.KeyValue - 65 + 97));
						}
						else
						{
							this.actCodeTextBox3.Text += (char) e.KeyValue;
						}
						this.actCodeTextBox3.SelectionStart = 1;
					}
				}
			}
		}
		private void actCodeTextBox3_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if(this.actCodeTextBox3.SelectionStart == this.actCodeTextBox3.Text.Length && e.KeyCode == Keys.Right)
			{
				this.actCodeTextBox4.Focus();
				this.actCodeTextBox4.SelectionStart = 0;
			}

			bool bBackspaceConditions = (actCodeTextBox3.SelectionStart == 0 && ( e.KeyCode == Keys.Back || e.KeyCode == Keys.Left ) ) ||  
				                        (actCodeTextBox3.Text.Length == 0 && e.KeyCode == Keys.Back );
			if( bBackspaceConditions )
			{
				actCodeTextBox2.Focus();
				actCodeTextBox2.SelectionStart = actCodeTextBox2.Text.Length;
			}

			bool alphaKey = ( ( (int) e.KeyCode ) >= 65 ) && ( ( (int) e.KeyCode ) <= 90 );
			bool digitKey = ( !e.Shift ) && ( ( ( (int) e.KeyCode ) >= 48 ) && ( ( (int) e.KeyCode ) <= 57 ) );
			if( alphaKey || digitKey )
			{
				if( this.actCodeTextBox3.Text.Length == 5 && actCodeTextBox3.SelectionStart == 5 )
				{
					e.Handled = true;
					this.actCodeTextBox4.Focus();
					if(this.actCodeTextBox4.Text.Length == 0)
					{
						if( !e.Shift && ( (int) e.KeyCode >= 65 ) && ( (int) e.KeyCode <= 90 ) )
						{
							// Same lower-case mapping as in the first box, 67 to 99 for 'C'.
							this.actCodeTextBox4.Text += ((char) (e.KeyValue - 65 + 97));
						}
						else
						{
							this.actCodeTextBox4.Text += (char) e.KeyValue;
						}
						this.actCodeTextBox4.SelectionStart = 1;
					}
				}
			}
		}
		private void actCodeTextBox4_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			// Enter in the last box takes the same path as the Activate button, and only while
			// that button is enabled.
			if( Keys.Return == e.KeyCode  && activateButton.Enabled )
			{
				activate();
			}

			bool bBackspaceConditions = (actCodeTextBox4.SelectionStart == 0 && ( e.KeyCode == Keys.Back || e.KeyCode == Keys.Left ) ) ||
				                        (actCodeTextBox4.Text.Length == 0 && e.KeyCode == Keys.Back);
			if( bBackspaceConditions )
			{
				actCodeTextBox3.Focus();
				actCodeTextBox3.SelectionStart = actCodeTextBox3.Text.Length;
			}
		}
	}
}
