/*
 * Hosts the document management settings tool as a borderless form: a header, a link navigation
 * panel on the left, one page at a time docked into pnlPages, and Back, Next, Finish, Cancel and
 * Help buttons. _CurrentPanel indexes ConfigPanels, and the page it shows depends on _bSetupMode;
 * both are read from the DocumentManager settings at construction. Every move between pages runs
 * SetCurrentPanel(false) to validate and hide the page being left, changes _CurrentPanel, runs
 * SetCurrentPanel(true) to show the new page and set its help topic, then tells the navigation
 * panel the new and old positions. UpdateAssociatedObject copies the current page's edits into the
 * settings, OnFinish stores the position and saves through a progress dialog, and CanClose asks
 * before discarding dirty settings. Button states and navigation links are recomputed on each
 * paint of the frame or of a page.
 */
namespace VelraZo.DMPresentation {
    using System;
    using System.Globalization;
    using System.Diagnostics;
    using System.Drawing;
    using System.Collections;
    using System.Windows.Forms;
    using System.ComponentModel;

    using Sage.UI.Help;
    using VelraZo.DMCommon;
    using VelraZo.DMData;
    using VelraZo.DMBusiness;
    using VelraZo.DMPresentation.Resources;
    using VelraZo.DMInterfaces;
    using VelraZo.DMPresentation.Utils;
    using Sage.Windows.Forms.Controls;

    using Sage.Diagnostics;
	using Sage.UI.AppShell;

	/// <summary>
    /// User interface for the configuration frame.
    /// </summary>
    public class ConfigFrame : System.Windows.Forms.Form, INeedAppShell {

    #region enums

        /// <summary>
        /// Page positions whose integer values are stored in the settings as CurrentPanel and
        /// parsed from each navigation link's AccessibleName, so reordering them changes what saved
        /// values mean. In setup mode positions 0 to 10 show Welcome, DocGroups, Operators,
        /// PrivOper, PowerOper, OperDetails, Security, OperGroups, Email, Finish, Finish. Outside
        /// setup mode they show DocType, CodeFld, the same four operator pages, DocRouting,
        /// Security, OperGroups, Email, Finish. Position 2 to 5 are the same in both modes.
        /// </summary>
        private enum ConfigPanels {
            WelcomeorDocType,
            DocGroupsorCodingFld,
            Operators,
            PrivOper,
            PowerOper,
            OperDetails,
            DocRoutingorSecurity,
            SecurityorOperGroups,
            OperGroupsorEmail,
            EmailorFinish,
            Finish
        }
        #endregion enums

        #region Controls

        private System.Windows.Forms.Button btnBack;
        private System.Windows.Forms.Button btnNext;
        private System.Windows.Forms.Button btnHelp;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Panel pnlButtons;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Panel panel3;
        private HeaderPanel pnlHeader;
        private System.Windows.Forms.Button btnFinish;
        private DocumentGroups ucDocGroups;
        private DocumentTypes ucDocType;
        private EmailNotification ucEmail;
        private FinishPanel ucFinish;
        private OperatorDetails ucOperDetails;
        private OperatorGroupsPanel ucOperGroups;
        private OperatorsPanel ucOperators;
        private SecurityPanel ucSecurity;
        private PrivilegedOperatorPanel ucPrivOper;
        private PowerOperatorPanel ucPowerOper;
        private WelcomePanel ucWelcome;
        private CodingFieldsControl ucCodeFld;
        private NavigationPanel ucNavigationPanel;
        private DocumentRouting ucDocRouting;
        private System.Windows.Forms.Panel pnlPages;
        #endregion Controls

        #region Private member variables

        private DocumentManager _dm = null;
        /// <summary>
        /// Position of the visible page; SetCurrentPanel and UpdateAssociatedObject both switch on
        /// it, so it must be changed only between a hide call and a show call.
        /// </summary>
        private ConfigPanels    _CurrentPanel;
        /// <summary>
        /// Taken from the settings in the constructor; it decides which page each position shows,
        /// whether Back and Next are visible, and the Finish button's label.
        /// </summary>
        private bool            _bSetupMode = true;
        private Sage.UI.Help.HelpProvider _helpProvider;
        private IAppShell       _appShell;
        /// <summary>
        /// Sender address as loaded, compared case-insensitively in OnFinish to warn when the saved
        /// default sender has changed.
        /// </summary>
        private string          _origEmailSenderAddress;
        /// <summary>
        /// Set just before Cancel or Finish call Close, so CanClose returns true at once instead of
        /// re-reading pages and asking again about unsaved changes.
        /// </summary>
        private bool              _closedFromForm = false;
        /// <summary>
        /// Help page for the visible page, set by SetCurrentPanel and shown by the Help button.
        /// </summary>
        private string _windowTopic = string.Empty;
        #endregion

        //----------------------------constructors

        /// <summary>
        /// The default ConfigFrame constructor.
        /// </summary>
        public ConfigFrame(DocumentManager dm) {
            // A null manager stops construction here, before any control is built.
            ArgumentValidator.ValidateNonNullReference(dm, "dm", "ConfigFrame.ConfigFrame");

            InitializeComponent();
            _dm             = dm;
            _bSetupMode     = _dm.Settings.ConfigurationSettings.SetupMode;
            // The stored integer is cast without a range check; it must be a ConfigPanels value
            // written by OnFinish.
            _CurrentPanel   = (ConfigPanels)(_dm.Settings.ConfigurationSettings.CurrentPanel);

            // Back and Next exist only for the step-by-step setup run; outside setup mode pages
            // are reached through the navigation links.
            btnBack.Visible = btnNext.Visible = _bSetupMode;

            // OnFinish stores Finish when setup completes on the e-mail step; once setup mode is
            // off, reopening starts at the first page instead of the end page.
            if(_CurrentPanel == ConfigPanels.Finish && _bSetupMode == false) {
                _CurrentPanel = ConfigPanels.WelcomeorDocType;
            }

            _origEmailSenderAddress = _dm.Settings.EmailSettings.SenderEmail;
            // Must follow InitializeComponent because it attaches help pages to the buttons it
            // creates.
            InitializeContextHelp();
        }

        /// <summary>
        /// Closes the ConfigFrame form and releases all resources.
        /// </summary>
        /// <param name="disposing">True to release both managed and unmanaged resources.</param>
        protected override void Dispose( bool disposing ) {
            base.Dispose( disposing );
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Every page control is created hidden and undocked inside pnlPages; SetCurrentPanel later
        /// makes the active one visible and docks it to Fill. Each page's Paint event is routed to
        /// the frame's paint logic, and btnCancel carries DialogResult.Cancel and is the form's
        /// CancelButton, so Escape triggers it too.
        /// </summary>
        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ConfigFrame)); 
            this.pnlButtons = new System.Windows.Forms.Panel();
            this.btnFinish = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnHelp = new System.Windows.Forms.Button();
            this.btnNext = new System.Windows.Forms.Button();
            this.btnBack = new System.Windows.Forms.Button();
            this.pnlPages = new System.Windows.Forms.Panel();
            this.ucWelcome = new VelraZo.DMPresentation.WelcomePanel();
            this.ucPrivOper = new VelraZo.DMPresentation.PrivilegedOperatorPanel();
            this.ucPowerOper = new VelraZo.DMPresentation.PowerOperatorPanel();
            this.ucOperators = new VelraZo.DMPresentation.OperatorsPanel();
            this.ucOperGroups = new VelraZo.DMPresentation.OperatorGroupsPanel();
            this.ucOperDetails = new VelraZo.DMPresentation.OperatorDetails();
            this.ucFinish = new VelraZo.DMPresentation.FinishPanel();
            this.ucEmail = new VelraZo.DMPresentation.EmailNotification();
            this.ucDocRouting = new VelraZo.DMPresentation.DocumentRouting();
            this.ucCodeFld = new VelraZo.DMPresentation.CodingFieldsControl();
            this.ucDocType = new VelraZo.DMPresentation.DocumentTypes();
            this.ucSecurity = new VelraZo.DMPresentation.SecurityPanel();
            this.ucDocGroups = new VelraZo.DMPresentation.DocumentGroups();
            this.ucNavigationPanel = new VelraZo.DMPresentation.NavigationPanel();
            this.panel1 = new System.Windows.Forms.Panel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.panel3 = new System.Windows.Forms.Panel();
            this.pnlHeader = new VelraZo.DMPresentation.HeaderPanel();
            this.pnlButtons.SuspendLayout();
            this.pnlPages.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlButtons
            // 
            this.pnlButtons.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(212)), ((System.Byte)(220)), ((System.Byte)(238)));
            this.pnlButtons.Controls.Add(this.btnFinish);
            this.pnlButtons.Controls.Add(this.btnCancel);
            this.pnlButtons.Controls.Add(this.btnHelp);
            this.pnlButtons.Controls.Add(this.btnNext);
            this.pnlButtons.Controls.Add(this.btnBack);
            this.pnlButtons.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlButtons.Location = new System.Drawing.Point(0, 472);
            this.pnlButtons.Name = "pnlButtons";
            this.pnlButtons.Size = new System.Drawing.Size(728, 64);
            this.pnlButtons.TabIndex = 1;
            // 
            // btnFinish
            // 
            this.btnFinish.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.btnFinish.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnFinish.Location = new System.Drawing.Point(466, 17);
            this.btnFinish.Name = "btnFinish";
            this.btnFinish.Size = new System.Drawing.Size(75, 23);
            this.btnFinish.TabIndex = 2;
            this.btnFinish.Text = VelraZo.DMPresentation.Resources.DMResources.cmdSettingsTaskFinishLater;
            this.btnFinish.Click += new System.EventHandler(this.OnClicked_Finish);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnCancel.Location = new System.Drawing.Point(546, 17);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 3;
            this.btnCancel.Text = VelraZo.DMPresentation.Resources.DMResources.cmdSettingsTaskCancel;
            this.btnCancel.Click += new System.EventHandler(this.OnClicked_Cancel);
            // 
            // btnHelp
            // 
            this.btnHelp.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.btnHelp.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnHelp.Location = new System.Drawing.Point(642, 17);
            this.btnHelp.Name = "btnHelp";
            this.btnHelp.Size = new System.Drawing.Size(75, 23);
            this.btnHelp.TabIndex = 4;
            this.btnHelp.Text = VelraZo.DMPresentation.Resources.DMResources.cmdSettingsTaskHelp;
            this.btnHelp.Click += new System.EventHandler(this.OnClicked_Help);
            // 
            // btnNext
            // 
            this.btnNext.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.btnNext.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnNext.Location = new System.Drawing.Point(370, 17);
            this.btnNext.Name = "btnNext";
            this.btnNext.Size = new System.Drawing.Size(75, 23);
            this.btnNext.TabIndex = 1;
            this.btnNext.Text = VelraZo.DMPresentation.Resources.DMResources.cmdSettingsTaskNext;
            this.btnNext.Click += new System.EventHandler(this.OnClicked_Next);
            // 
            // btnBack
            // 
            this.btnBack.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.btnBack.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnBack.Location = new System.Drawing.Point(296, 17);
            this.btnBack.Name = "btnBack";
            this.btnBack.Size = new System.Drawing.Size(75, 23);
            this.btnBack.TabIndex = 0;
            this.btnBack.Text = VelraZo.DMPresentation.Resources.DMResources.cmdSettingsTaskBack;
            this.btnBack.Click += new System.EventHandler(this.OnClicked_Back);
            // 
            // pnlPages
            // 
            this.pnlPages.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(212)), ((System.Byte)(220)), ((System.Byte)(238)));
            this.pnlPages.Controls.Add(this.ucWelcome);
            this.pnlPages.Controls.Add(this.ucPrivOper);
            this.pnlPages.Controls.Add(this.ucPowerOper);
            this.pnlPages.Controls.Add(this.ucOperators);
            this.pnlPages.Controls.Add(this.ucOperGroups);
            this.pnlPages.Controls.Add(this.ucOperDetails);
            this.pnlPages.Controls.Add(this.ucFinish);
            this.pnlPages.Controls.Add(this.ucEmail);
            this.pnlPages.Controls.Add(this.ucDocRouting);
            this.pnlPages.Controls.Add(this.ucCodeFld);
            this.pnlPages.Controls.Add(this.ucDocType);
            this.pnlPages.Controls.Add(this.ucSecurity);
            this.pnlPages.Controls.Add(this.ucDocGroups);
            this.pnlPages.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlPages.Location = new System.Drawing.Point(200, 71);
            this.pnlPages.Name = "pnlPages";
            this.pnlPages.Size = new System.Drawing.Size(528, 394);
            this.pnlPages.TabIndex = 4;
            // 
            // ucWelcome
            // 
            this.ucWelcome.AccessibleName = "Welcome";
            this.ucWelcome.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(212)), ((System.Byte)(220)), ((System.Byte)(238)));
            this.ucWelcome.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.ucWelcome.Location = new System.Drawing.Point(16, 304);
            this.ucWelcome.Name = "ucWelcome";
            this.ucWelcome.SetupMode = false;
            this.ucWelcome.Size = new System.Drawing.Size(168, 40);
            this.ucWelcome.TabIndex = 8;
            this.ucWelcome.TabStop = false;
            this.ucWelcome.Visible = false;
            this.ucWelcome.Paint += new System.Windows.Forms.PaintEventHandler(this.OnPaint_ucWelcome);
            // 
            // ucPrivOper
            // 
            this.ucPrivOper.AccessibleName = "Privileged operators";
            this.ucPrivOper.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(212)), ((System.Byte)(220)), ((System.Byte)(238)));
            this.ucPrivOper.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.ucPrivOper.Location = new System.Drawing.Point(296, 248);
            this.ucPrivOper.Name = "ucPrivOper";
            this.ucPrivOper.SelectedPrivilegedOperators = ((System.Collections.ArrayList)(resources.GetObject("ucPrivOper.SelectedPrivilegedOperators")));
            this.ucPrivOper.SetupMode = false;
            this.ucPrivOper.TabIndex = 7;
            this.ucPrivOper.Visible = false;
            this.ucPrivOper.UpdateObjectEvent += new System.EventHandler<System.EventArgs>(this.OnUpdate_ucPrivOper);
            this.ucPrivOper.Paint += new System.Windows.Forms.PaintEventHandler(this.OnPaint_ucPrivOper);
            // 
            // ucPowerOper
            // 
            this.ucPowerOper.AccessibleName = "Power operators";
            this.ucPowerOper.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(212)), ((System.Byte)(220)), ((System.Byte)(238)));
            this.ucPowerOper.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.ucPowerOper.Location = new System.Drawing.Point(296, 248);
            this.ucPowerOper.Name = "ucPowerOper";
            this.ucPowerOper.SelectedPowerOperators = ((System.Collections.ArrayList)(resources.GetObject("ucPowerOper.SelectedPowerOperators")));
            this.ucPowerOper.SetupMode = false;
            this.ucPowerOper.TabIndex = 9;
            this.ucPowerOper.Visible = false;
            this.ucPowerOper.UpdateObjectEvent += new System.EventHandler<System.EventArgs>(this.OnUpdate_ucPowerOper);
            this.ucPowerOper.Paint += new System.Windows.Forms.PaintEventHandler(this.OnPaint_ucPowerOper);
            // 
            // ucOperators
            // 
            this.ucOperators.AccessibleName = "Operators";
            this.ucOperators.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(212)), ((System.Byte)(220)), ((System.Byte)(238)));
            this.ucOperators.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.ucOperators.Location = new System.Drawing.Point(24, 238);
            this.ucOperators.Name = "ucOperators";
            this.ucOperators.SetupMode = false;
            this.ucOperators.Size = new System.Drawing.Size(200, 48);
            this.ucOperators.TabIndex = 6;
            this.ucOperators.Visible = false;
            this.ucOperators.UpdateObjectEvent += new System.EventHandler<System.EventArgs>(this.OnUpdate_ucOperators);
            this.ucOperators.Paint += new System.Windows.Forms.PaintEventHandler(this.OnPaint_ucOperators);
            // 
            // ucOperGroups
            // 
            this.ucOperGroups.AccessibleName = "Operator groups";
            this.ucOperGroups.AutoScroll = true;
            this.ucOperGroups.AutoScrollMinSize = new System.Drawing.Size(550, 450);
            this.ucOperGroups.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(212)), ((System.Byte)(220)), ((System.Byte)(238)));
            this.ucOperGroups.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.ucOperGroups.Location = new System.Drawing.Point(312, 160);
            this.ucOperGroups.Name = "ucOperGroups";
            this.ucOperGroups.SetupMode = false;
            this.ucOperGroups.TabIndex = 6;
            this.ucOperGroups.Visible = false;
            this.ucOperGroups.Paint += new System.Windows.Forms.PaintEventHandler(this.OnPaint_ConfigFrame);
            // 
            // ucOperDetails
            // 
            this.ucOperDetails.AccessibleName = "Operator details";
            this.ucOperDetails.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(212)), ((System.Byte)(220)), ((System.Byte)(238)));
            this.ucOperDetails.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.ucOperDetails.Location = new System.Drawing.Point(16, 160);
            this.ucOperDetails.Name = "ucOperDetails";
            this.ucOperDetails.SetupMode = false;
            this.ucOperDetails.TabIndex = 4;
            this.ucOperDetails.Visible = false;
            this.ucOperDetails.UpdateObjectEvent += new System.EventHandler<System.EventArgs>(this.ucOperDetails_UpdateObjectEvent);
            this.ucOperDetails.Paint += new System.Windows.Forms.PaintEventHandler(this.OnPaint_ucOperDetails);
            // 
            // ucFinish
            // 
            this.ucFinish.AccessibleName = "Finish";
            this.ucFinish.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(212)), ((System.Byte)(220)), ((System.Byte)(238)));
            this.ucFinish.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.ucFinish.Location = new System.Drawing.Point(240, 96);
            this.ucFinish.Name = "ucFinish";
            this.ucFinish.SetupMode = false;
            this.ucFinish.Size = new System.Drawing.Size(224, 40);
            this.ucFinish.TabIndex = 3;
            this.ucFinish.TabStop = false;
            this.ucFinish.Visible = false;
            this.ucFinish.Paint += new System.Windows.Forms.PaintEventHandler(this.OnPaint_ucFinish);
            // 
            // ucEmail
            // 
            this.ucEmail.AccessibleName = "Email notification";
            this.ucEmail.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(212)), ((System.Byte)(220)), ((System.Byte)(238)));
            this.ucEmail.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.ucEmail.Location = new System.Drawing.Point(240, 16);
            this.ucEmail.Name = "ucEmail";
            this.ucEmail.SetupMode = false;
            this.ucEmail.Size = new System.Drawing.Size(192, 72);
            this.ucEmail.TabIndex = 2;
            this.ucEmail.Visible = false;
            this.ucEmail.Paint += new System.Windows.Forms.PaintEventHandler(this.OnPaint_ConfigFrame);
            // 
            // ucCodeFld
            // 
            this.ucCodeFld.AccessibleName = "Coding fields";
            this.ucCodeFld.AutoScroll = true;
            this.ucCodeFld.AutoScrollMinSize = new System.Drawing.Size(540, 400);
            this.ucCodeFld.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(212)), ((System.Byte)(220)), ((System.Byte)(238)));
            this.ucCodeFld.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.ucCodeFld.Location = new System.Drawing.Point(304, 320);
            this.ucCodeFld.Name = "ucCodeFld";
            this.ucCodeFld.SetupMode = false;
            this.ucCodeFld.Size = new System.Drawing.Size(200, 40);
            this.ucCodeFld.TabIndex = 9;
            this.ucCodeFld.Visible = false;
            this.ucCodeFld.Paint += new System.Windows.Forms.PaintEventHandler(this.OnPaint_ConfigFrame);
            // 
            // ucDocType
            // 
            this.ucDocType.AccessibleDescription = "";
            this.ucDocType.AccessibleName = "Document types";
            this.ucDocType.AutoScroll = true;
            this.ucDocType.AutoScrollMinSize = new System.Drawing.Size(700, 500);
            this.ucDocType.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(212)), ((System.Byte)(220)), ((System.Byte)(238)));
            this.ucDocType.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.ucDocType.Location = new System.Drawing.Point(24, 72);
            this.ucDocType.Name = "ucDocType";
            this.ucDocType.SetupMode = false;
            this.ucDocType.Size = new System.Drawing.Size(176, 72);
            this.ucDocType.TabIndex = 1;
            this.ucDocType.Visible = false;
            this.ucDocType.Paint += new System.Windows.Forms.PaintEventHandler(this.OnPaint_ConfigFrame);
            // 
            // ucSecurity
            // 
            this.ucSecurity.AccessibleName = "Security";
            this.ucSecurity.AutoScroll = true;
            this.ucSecurity.AutoScrollMinSize = new System.Drawing.Size(550, 450);
            this.ucSecurity.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(212)), ((System.Byte)(220)), ((System.Byte)(238)));
            this.ucSecurity.Location = new System.Drawing.Point(16, 238);
            this.ucSecurity.Name = "ucSecurity";
            this.ucSecurity.SetupMode = false;
            this.ucSecurity.Size = new System.Drawing.Size(200, 82);
            this.ucSecurity.TabIndex = 10;
            this.ucSecurity.Visible = false;
            this.ucSecurity.Paint += new System.Windows.Forms.PaintEventHandler(this.OnPaint_ucSecurity);
            // 
            // ucDocGroups
            // 
            this.ucDocGroups.AccessibleName = "Document groups";
            this.ucDocGroups.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(212)), ((System.Byte)(220)), ((System.Byte)(238)));
            this.ucDocGroups.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.ucDocGroups.Location = new System.Drawing.Point(24, 16);
            this.ucDocGroups.Name = "ucDocGroups";
            this.ucDocGroups.SetupMode = false;
            this.ucDocGroups.Size = new System.Drawing.Size(176, 72);
            this.ucDocGroups.TabIndex = 0;
            this.ucDocGroups.Visible = false;
            this.ucDocGroups.Paint += new System.Windows.Forms.PaintEventHandler(this.OnPaint_ConfigFrame);
            // 
            // ucNavigationPanel
            // 
            this.ucNavigationPanel.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(164)), ((System.Byte)(155)), ((System.Byte)(146)));
            this.ucNavigationPanel.Dock = System.Windows.Forms.DockStyle.Left;
            this.ucNavigationPanel.Location = new System.Drawing.Point(0, 71);
            this.ucNavigationPanel.Name = "ucNavigationPanel";
            this.ucNavigationPanel.SetupMode = false;
            this.ucNavigationPanel.Size = new System.Drawing.Size(192, 394);
            this.ucNavigationPanel.TabIndex = 3;
            this.ucNavigationPanel.TabStop = false;
            this.ucNavigationPanel.LinkClickEvent += new System.EventHandler<System.EventArgs>(this.OnClicked_NavLink);
            // 
            // ucDocRouting
            // 
            this.ucDocRouting.AccessibleName = "Document Routing";
            this.ucDocRouting.AutoScroll = true;
            this.ucDocRouting.AutoScrollMinSize = new System.Drawing.Size(550, 450);
            this.ucDocRouting.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(212)), ((System.Byte)(220)), ((System.Byte)(238)));
            this.ucDocRouting.Location = new System.Drawing.Point(16, 238);
            this.ucDocRouting.Name = "ucDocRouting";
            this.ucDocRouting.SetupMode = false;
            this.ucDocRouting.Size = new System.Drawing.Size(200, 82);
            this.ucDocRouting.TabIndex = 11;
            this.ucDocRouting.Visible = false;
            this.ucDocRouting.Paint += new System.Windows.Forms.PaintEventHandler(this.OnPaint_ucDocRouting);
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.SystemColors.Window;
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(0, 64);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(728, 7);
            this.panel1.TabIndex = 10;
            // 
            // panel2
            // 
            this.panel2.BackColor = System.Drawing.SystemColors.Window;
            this.panel2.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel2.Location = new System.Drawing.Point(0, 465);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(728, 7);
            this.panel2.TabIndex = 11;
            // 
            // panel3
            // 
            this.panel3.BackColor = System.Drawing.SystemColors.Window;
            this.panel3.Dock = System.Windows.Forms.DockStyle.Left;
            this.panel3.Location = new System.Drawing.Point(192, 71);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(8, 394);
            this.panel3.TabIndex = 12;
            // 
            // pnlHeader
            // 
            this.pnlHeader.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(156)), ((System.Byte)(173)), ((System.Byte)(214)));
            this.pnlHeader.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlHeader.Location = new System.Drawing.Point(0, 0);
            this.pnlHeader.Name = "pnlHeader";
            this.pnlHeader.Size = new System.Drawing.Size(728, 64);
            this.pnlHeader.TabIndex = 0;
            // 
            // ConfigFrame
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.AutoScroll = true;
            this.AutoScrollMinSize = new System.Drawing.Size(700, 450);
            this.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(212)), ((System.Byte)(220)), ((System.Byte)(238)));
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(728, 536);
            this.Controls.Add(this.pnlPages);
            this.Controls.Add(this.panel3);
            this.Controls.Add(this.ucNavigationPanel);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.pnlButtons);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.pnlHeader);
            this.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.HelpButton = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ConfigFrame";
            this.Text = "Document Management Setup";
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.OnPaint_ConfigFrame);
            this.Closed += new System.EventHandler(this.ConfigFrame_Closed);
            this.Load += new System.EventHandler(this.ConfigFrame_Load);
            this.pnlButtons.ResumeLayout(false);
            this.pnlPages.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

        #region Form Events
        /// <summary>
        /// Runs once the form loads; the wait cursor is restored in the finally block even if page
        /// setup throws.
        /// </summary>
        private void ConfigFrame_Load(object sender, EventArgs e) {
            try {
                Cursor          = Cursors.WaitCursor;
                // Shows the saved starting page before InitUserControls fills the page caches and
                // pushes the mode to each page.
                SetCurrentPanel(true);
                InitUserControls();
            }
            finally {
                Cursor = Cursors.Default;
            }
            Focus();
            Select();
        }

        private void ConfigFrame_Closed(object sender, EventArgs e) {
            // Records whether the form ended with a Cancel result, which btnCancel's DialogResult
            // produces, so the caller can tell a cancel from a finish.
            _dm.Settings.ConfigurationSettings.SettingsCanceled = (base.DialogResult == DialogResult.Cancel);
        }
        #endregion Form Events

        /// <summary>
        /// Check to see if the form can be closed or perhaps there are some form contents
        /// that need to be saved.
        /// </summary>
        /// <returns>True if form can be closed with no changes lost, otherwise false.</returns>
        public bool CanClose() {
            // Returns false to keep the form open. Pending document routing edits, then unsaved
            // settings, are the two things that can block closing.
            bool bClose = true;

            // When the page at this position holds unsaved routing edits that the user does not
            // resolve, closing is refused and focus returns to the form.
            if(_CurrentPanel == ConfigPanels.DocRoutingorSecurity) {
                if(!ucDocRouting.CheckForSave()) {
                    this.Focus();
                    return false;
                }
            }

            // if closing from a form level, we want to keep the changes on the form
            if(_closedFromForm) {
                // Cancel and Finish set this flag before calling Close, so the checks below run
                // only for other close paths.
                return true;
            }

            // Resets the routing page before its data is read, so a half-entered route is not
            // treated as a change.
            if(_CurrentPanel == ConfigPanels.DocRoutingorSecurity) {
                ucDocRouting.ClearForm();
                ucDocRouting.UpdateUI(false);
            }
                
            Cursor = Cursors.WaitCursor;
            // Passing false copies the current page's edits into the settings without the
            // validation that blocks navigation, so IsDirty sees everything the user changed.
            UpdateAssociatedObject(false);
            bool bIsDataDirty = _dm.Settings.IsDirty();
            Cursor = Cursors.Default;

            // Only dirty settings prompt; answering No keeps the form open, Yes lets it close and
            // the edits are not saved.
            if(bIsDataDirty) {
                DialogResult result = Sage.Windows.Forms.Controls.MessageBoxHelper.Show(this, DMResources.msgCancel, DMResources.msgDmTitle, MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
                if(result == DialogResult.No) {
                    bClose = false;
                    Focus();
                }
            }
            return bClose;
        }

        /// <summary>
        /// Navigate back one panel in the configuration tool
        /// </summary>
        private void OnClicked_Back(object sender, EventArgs e) {
            // Forces a repaint so OnPaint_ConfigFrame recomputes button states for the new page.
            Invalidate();
            int       prevPanel = (int)_CurrentPanel;

            // A false return means the current page failed validation, so the position is left
            // unchanged. Back is disabled on position 0 by the paint logic, which keeps the
            // decrement in range.
            if(SetCurrentPanel(false)) {
                _CurrentPanel--;
                this.SetCurrentPanel(true);
                this.ucNavigationPanel.ChangeLinkBehavior((int)_CurrentPanel, prevPanel);
            }
        }

        /// <summary>
        /// Navigate to the next panel in the configuration tool
        /// </summary>
        private void OnClicked_Next(object sender, EventArgs e) {
            int       prevPanel = (int)_CurrentPanel;

            // Next is disabled on Finish, and in setup mode also on EmailorFinish, so the
            // increment cannot pass the last position.
            if(SetCurrentPanel(false)) {
                _CurrentPanel++;
                this.SetCurrentPanel(true);
                this.ucNavigationPanel.ChangeLinkBehavior((int)_CurrentPanel, prevPanel);
            }
        }

        /// <summary>
        /// Finish the configuration utility and save to settings on finish
        /// </summary>
        private void OnClicked_Finish(object sender, EventArgs e) {
            // The label differs from the plain Finish text only while the button reads Finish
            // Later, so the argument is true exactly then. OnFinish stores it as
            // IntendedSetupMode, keeping setup mode pending for a later run.
            OnFinish(btnFinish.Text != DMResources.cmdSettingsTaskFinish);
        }

        /// <summary>
        /// Cancel the configuration utility
        /// </summary>
        private void OnClicked_Cancel(object sender, EventArgs e) {
            // Closes only if CanClose agrees; the flag then stops CanClose from asking a second
            // time during Close.
            if(CanClose()) {
                _closedFromForm = true;
                // Adds a handler each time Cancel succeeds; it is attached before Close so
                // exceptions raised while the form is being torn down reach it.
                System.Windows.Forms.Application.ThreadException += new System.Threading.ThreadExceptionEventHandler(Application_ThreadException);
                Close();
            }
        }

        private void Application_ThreadException(object sender, System.Threading.ThreadExceptionEventArgs e) {
            System.Exception exception = e.Exception;

            // Any exception other than ObjectDisposedException is thrown again from the handler; a
            // disposed-object error is only logged as information.
            if(!(exception is ObjectDisposedException)) {
                throw exception;
            }
            else {
                // eat this exception that gets thrown when closing Data Management with an expanded menu
                string errorMessage = string.Format("Exception: {0}, stack trace: {1}",
                                                        exception.GetType().ToString(),
                                                        exception.StackTrace,
                                                        CultureInfo.CurrentCulture);

                EventLogger.WriteMessage("ConfigFrame", errorMessage, MessageType.Information);
            }
        }

        /// <summary>
        /// Pulls the contextual help file for the panel
        /// </summary>
        private void OnClicked_Help(object sender, EventArgs e) {
            // The Help button opens the DM help file in the configured help folder at the current
            // page's topic set by SetCurrentPanel.
            string topic = string.Format(CultureInfo.InvariantCulture, @"{0}\DM.chm", Sage.Configuration.Paths.HelpFolder);
            _helpProvider.ShowHelpPage(this, topic, _windowTopic);
        }

        /// <summary>
        /// Changes the current panel to the appropriate panel
        /// </summary>
        private static ConfigPanels GetConfigPanelFromLinkLabel(LinkLabel link) {
            // Each navigation link stores its ConfigPanels value as integer text in
            // AccessibleName; text that is not a number makes int.Parse throw a FormatException.
            return (ConfigPanels)int.Parse(link.AccessibleName.ToString(), System.Threading.Thread.CurrentThread.CurrentCulture);
        }

        /// <summary>
        /// navigates to the selected panel
        /// </summary>
        private void OnClicked_NavLink(object sender, EventArgs e) {
            LinkLabel link = sender as LinkLabel;

            // Only LinkLabel senders carry a target position; anything else is ignored.
            if(link == null) {
                return;
            }

            // if currently on desired panel, do nothing
            if(_CurrentPanel == GetConfigPanelFromLinkLabel(link)) {
                return;
            }

            // Leaving the page at this position with unresolved routing edits is refused before
            // anything is hidden.
            if(_CurrentPanel == ConfigPanels.DocRoutingorSecurity) {
                if(!ucDocRouting.CheckForSave()) {
                    return;
                }
            }
                
            int previousPanel = (int)_CurrentPanel;

            // The same hide, move, show sequence as Back and Next, except the target comes from
            // the link and can be any position.
            if(SetCurrentPanel(false)) {
                _CurrentPanel = GetConfigPanelFromLinkLabel(link);
                this.SetCurrentPanel(true);
                this.ucNavigationPanel.ChangeLinkBehavior((int)_CurrentPanel, previousPanel);
                // With no workflow name entered, the routing page's combo is cleared so no entry
                // appears selected.
                if(_CurrentPanel == ConfigPanels.DocRoutingorSecurity) {
                    if(String.IsNullOrEmpty(ucDocRouting.WorkFlowName)) {
                        // Turn off highlight of combo box
                        ucDocRouting.MultiCombo.SelectedIndex = -1;
                    }
                }
            }
        }

        private void OnPaint_ucDocRouting(object sender, PaintEventArgs e) {
            OnPaint_ConfigFrame(sender, e);
        }

        /// <summary>
        /// Handler for Paint event on the frame.
        /// </summary>
        private void OnPaint_ConfigFrame(Object sender, PaintEventArgs e) {
            // Runs on every paint of the frame and of most pages, so button states follow the
            // current position and each page's CanLeave answers. Back is disabled only on position
            // 0.
            btnBack.Visible     = _bSetupMode;
            btnBack.Enabled     = (_CurrentPanel == ConfigPanels.WelcomeorDocType) ? false : true;        
            btnNext.Visible     = _bSetupMode;
            // Outside setup mode Next is hidden, so its enabled state matters only in setup mode,
            // where EmailorFinish is also treated as the end.
            btnNext.Enabled     = (_CurrentPanel == ConfigPanels.Finish) ? false : true;        
            
            if(_bSetupMode) {
                btnNext.Enabled     = (_CurrentPanel == ConfigPanels.EmailorFinish || _CurrentPanel == ConfigPanels.Finish) ? false : true;
            }

            // Outside setup mode the button always reads Finish and is enabled only when the
            // Operators, PrivOper and OperDetails pages can all be left.
            if(_bSetupMode == false) {
                // In post-setup mode
                btnFinish.Text      = DMResources.cmdSettingsTaskFinish;
                btnFinish.Enabled   = ucOperators.CanLeave() && ucPrivOper.CanLeave() && ucOperDetails.CanLeave();
            }
            else {
                // In setup mode
                bool bFinish = _CurrentPanel == ConfigPanels.Finish;
                if(_bSetupMode) {
                    bFinish = _CurrentPanel == ConfigPanels.EmailorFinish;
                }
                // In setup mode the button reads Finish on EmailorFinish, which shows the end
                // page, and Finish Later everywhere else, where it is always enabled.
                btnFinish.Text      = bFinish ? DMResources.cmdSettingsTaskFinish : DMResources.cmdSettingsTaskFinishLater;
                if(bFinish) {
                    btnFinish.Enabled = ucOperators.CanLeave() && ucPrivOper.CanLeave() && ucOperDetails.CanLeave();
                }
                else {
                    btnFinish.Enabled   = true;
                }
            }

            // Link states are refreshed on each paint, using the same CanLeave answers as the
            // buttons.
            UpdateUINavigationLinks();
        }

        private void OnPaint_ucWelcome(object sender, PaintEventArgs e) {
            OnPaint_ConfigFrame(sender, e);
        }

        private void OnPaint_ucFinish(object sender, PaintEventArgs e) {
            OnPaint_ConfigFrame(sender, e);
        }

        private void OnPaint_ucOperators(object sender, PaintEventArgs e) {
            OnPaint_ConfigFrame(sender, e);
            // Runs after the shared logic so the page's own state can disable Next on top of it;
            // the same applies to the PrivOper and OperDetails handlers.
            if(!ucOperators.CanLeave()) {
                btnNext.Enabled = false;
            }
        }

        private void OnPaint_ucPrivOper(object sender, PaintEventArgs e) {
            OnPaint_ConfigFrame(sender, e);
            if(!ucPrivOper.CanLeave()) {
                btnNext.Enabled = false;
            }
        }

        private void OnPaint_ucSecurity(object sender, PaintEventArgs e) {
            OnPaint_ConfigFrame(sender, e);
        }

        private void OnPaint_ucPowerOper(object sender, PaintEventArgs e) {
            OnPaint_ConfigFrame(sender, e);
        }

        private void OnPaint_ucOperDetails(object sender, PaintEventArgs e) {
            OnPaint_ConfigFrame(sender, e);
            if(!ucOperDetails.CanLeave()) {
                btnNext.Enabled = false;
            }
        }

        private void OnUpdate_ucOperators(object sender, EventArgs e) {
            // The operator pages raise this update event to commit edits at once;
            // UpdateAssociatedObject acts on the current position, not on the sender.
            UpdateAssociatedObject(true);
        }

        private void ucOperDetails_UpdateObjectEvent(object sender, EventArgs e) {
            UpdateAssociatedObject(true);
        }

        private void OnUpdate_ucPrivOper(object sender, EventArgs e) {
            UpdateAssociatedObject(true);
        }

        private void OnUpdate_ucPowerOper(object sender, EventArgs e) {
            UpdateAssociatedObject(true);
        }

        /// <summary>
        /// Update the UI and object variables for the configuration utility
        /// </summary>
        /// <returns></returns>
        private bool SetCurrentPanel(bool bShowPanel) {
            // With bShowPanel false the current page is hidden, and for the e-mail and groups
            // positions it is first validated; a false return blocks the move. With bShowPanel
            // true the page is shown and docked. Positions without a matching case leave
            // activePanel null, so nothing is shown or hidden.
            UserControl activePanel = null;
            switch(_CurrentPanel) {
                case ConfigPanels.WelcomeorDocType:
                    // The first page differs by mode; in setup mode focus goes to Next so the user
                    // can step forward at once.
                    if(!_bSetupMode) {
                        activePanel = (UserControl)ucDocType;
                        _windowTopic = @"SettingsDocumentTypes_HelpButton.htm";
                    }
                    else {
                        activePanel = (UserControl)ucWelcome;
                        _windowTopic = @"SettingsIntroduction_HelpButton.htm";
                        btnNext.Focus();
                    }
                    break;       
                case ConfigPanels.DocGroupsorCodingFld:
                    if(!_bSetupMode) {
                        activePanel = (UserControl)ucCodeFld;
                        _windowTopic = @"SettingsClassificationFields_HelpButton.htm";
                    }
                    else {
                        activePanel = (UserControl)ucDocGroups;
                        _windowTopic = @"SettingsDocumentGroups_HelpButton.htm";
                        btnNext.Focus();
                    }
                    break;
                case ConfigPanels.Operators:
                    activePanel = (UserControl)ucOperators;
                    _windowTopic = @"SettingsOperators_HelpButton.htm";
                    break;
                case ConfigPanels.PrivOper:
                    activePanel = (UserControl)ucPrivOper;
                    _windowTopic = @"SettingsPrivilegedOperators_HelpButton.htm";
                    break;
                case ConfigPanels.PowerOper:
                    activePanel = (UserControl)ucPowerOper;
                    _windowTopic = @"SettingsPowerOperators_HelpButton.htm";
                    break;
                case ConfigPanels.OperDetails:
                    activePanel = (UserControl)ucOperDetails;
                    _windowTopic = @"SettingsOperatorDetails_HelpButton.htm";
                    break;
            case ConfigPanels.OperGroupsorEmail:
                // Validation applies only when leaving this position; showing it never fails.
                if(!bShowPanel) {
                    // In setup mode this position is the e-mail page; otherwise the groups page,
                    // whose e-mail addresses are checked.
                    if(_bSetupMode ? (ucEmail.ValidateEmail() == false || ucEmail.ValidatePort() == false) : ucOperGroups.ValidateEmail() == false) {
                        return false;
                    }
                }
                if(_bSetupMode) {
                    activePanel = (UserControl)ucEmail;
                }
                else {
                    activePanel = (UserControl)ucOperGroups;
                }
                    _windowTopic = _bSetupMode ? @"SettingsEmail_HelpButton.htm" : @"SettingsGroups_HelpButton.htm";
                    break;
            case ConfigPanels.SecurityorOperGroups:
                if(_bSetupMode) {
                    activePanel = (UserControl)ucOperGroups;
                }
                else {
                    activePanel = (UserControl)ucSecurity;
                }
                _windowTopic = _bSetupMode ? @"SettingsGroups_HelpButton.htm" : @"SettingsSecurity_HelpButton.htm";
                break;
            case ConfigPanels.EmailorFinish:
                // Leaving the e-mail page (this position outside setup mode) requires a valid
                // e-mail address and port. Showing it needs no check.
                if ((bShowPanel == false && !_bSetupMode && (ucEmail.ValidateEmail() == false || ucEmail.ValidatePort() == false)))
                    return false;
                if (_bSetupMode) {
                    activePanel = (UserControl)ucFinish;
                }
                else {
                    activePanel = (UserControl)ucEmail;
                }
                _windowTopic = _bSetupMode ? @"SettingsEnd_HelpButton.htm" : @"SettingsEmail_HelpButton.htm";
                break;
            case ConfigPanels.DocRoutingorSecurity:
                if(_bSetupMode) {
                    activePanel = (UserControl)ucSecurity;
                }
                else {
                    activePanel = (UserControl)ucDocRouting;
                }
                _windowTopic = _bSetupMode ? @"SettingsSecurity_HelpButton.htm" : @"SettingsDocumentRoutingListSetup_HelpButton.htm";
                break;
            case ConfigPanels.Finish:
                // On the end page the Finish button's context help points to the Finish page when
                // showing and Finish Later when hiding.
                _helpProvider.SetHelpFile(btnFinish, null);
                _helpProvider.SetHelpPage(btnFinish, bShowPanel ? "Settings_FinishButton.htm" : "Settings_FinishLaterButton.htm");
                activePanel = (UserControl)ucFinish;
                _windowTopic = @"SettingsEnd_HelpButton.htm";
                btnFinish.Focus();
                break;
            }

            // Docking only the visible page to Fill, and undocking the hidden one, keeps hidden
            // pages from taking layout space in pnlPages.
            if(activePanel != null) {
                activePanel.Visible     = bShowPanel;
                activePanel.Dock        = (bShowPanel == true) ? DockStyle.Fill : DockStyle.None;

                if(bShowPanel) {
                    // Scrolls the form back to its top whenever a new page appears.
                    this.ScrollControlIntoView(this.pnlHeader);
                }
            }

            // Reached on every path that passed validation, whether or not a page matched.
            return true;
        }

        /// <summary>
        /// Enables or Disables the ability to navigate to certain panels
        /// from the left panel of the configuration tool dependent on what
        /// information is currently being viewed on the current panel
        /// </summary>
        private void UpdateUINavigationLinks() {
            // Links unlock in a chain: PrivOper needs Operators to be leavable, the next three
            // also need PrivOper, and the later positions also need OperDetails.
            ucNavigationPanel.EnableDisableLinks((int)ConfigPanels.PrivOper, ucOperators.CanLeave());
            ucNavigationPanel.EnableDisableLinks((int)ConfigPanels.PowerOper, ucOperators.CanLeave() && ucPrivOper.CanLeave());
            ucNavigationPanel.EnableDisableLinks((int)ConfigPanels.OperDetails, ucOperators.CanLeave() && ucPrivOper.CanLeave());
            ucNavigationPanel.EnableDisableLinks((int)ConfigPanels.DocRoutingorSecurity, ucOperators.CanLeave() && ucPrivOper.CanLeave());
            ucNavigationPanel.EnableDisableLinks((int)ConfigPanels.SecurityorOperGroups, ucOperators.CanLeave() && ucPrivOper.CanLeave() && ucOperDetails.CanLeave());
            ucNavigationPanel.EnableDisableLinks((int)ConfigPanels.OperGroupsorEmail, ucOperators.CanLeave() && ucPrivOper.CanLeave() && ucOperDetails.CanLeave());
            ucNavigationPanel.EnableDisableLinks((int)ConfigPanels.EmailorFinish, ucOperators.CanLeave() && ucPrivOper.CanLeave() && ucOperDetails.CanLeave());

            // Only setup mode has a Finish link to enable.
            if(_bSetupMode) {
                ucNavigationPanel.EnableDisableLinks((int)ConfigPanels.Finish, ucOperators.CanLeave() && ucPrivOper.CanLeave() && ucOperDetails.CanLeave());
            }
        }

        /// <summary>
        /// Asks whether to save again when the configuration is unchanged
        /// </summary>
        private bool CheckForSaveWithNoChanges() {
            bool dosave = true;
            // The question appears only when the repository is already configured and nothing has
            // changed; otherwise saving proceeds without asking, and any answer other than Yes
            // skips the save.
            if(_dm.Settings.ConfigurationSettings.IsDocuvaultConfigured && _dm.Settings.IsDirty() == false) {
                DialogResult result = CommonUIFunctions.DMMessageBox(this, DMResources.msgReconfigureDVNoChanges,
                                                                    MessageBoxButtons.YesNo, MessageBoxIcon.Question);

                if (result != DialogResult.Yes) {
                    dosave = false;
                }
            }
            return dosave;
        }

        private void OnFinish(bool bSetupMode) {
            // Moving focus to the button first lets the control being edited raise its leave
            // events before page data is read.
            btnFinish.Focus();
            // At this position unresolved routing edits stop the finish; resolved ones are cleared
            // from the form before the data is read.
            if(_CurrentPanel == ConfigPanels.DocRoutingorSecurity) {
                if(!ucDocRouting.CheckForSave()) {
                    return;
                }
                ucDocRouting.ClearForm();
                ucDocRouting.UpdateUI(false);
            }
            // Passing true enforces validation; a failing page keeps the form open and takes focus
            // back.
            if(UpdateAssociatedObject(true)) {
                this._dm.Settings.ConfigurationSettings.IntendedSetupMode = bSetupMode;
                // If Admin clicks the Finish and Send button on the Email Notification panel
                // when doing the initial config setup, we want to set it so that the when the admin comes
                // back into configure DM, the configuration will launch on the proper panel.
                if (_bSetupMode && (_CurrentPanel == ConfigPanels.EmailorFinish)) {
                    // Finishing setup on the e-mail step records the end page, so the constructor
                    // restarts at the first page once setup mode is off.
                    _CurrentPanel = ConfigPanels.Finish;
                }

                // The position is stored before saving so it is written together with the other
                // settings.
                _dm.Settings.ConfigurationSettings.CurrentPanel = (int)_CurrentPanel;

                try {
                    Cursor = Cursors.WaitCursor;
                    if(CheckForSaveWithNoChanges()) {
                        // The compare ignores case, so changing only letter case does not show the
                        // sender warning.
                        if(string.Compare(_origEmailSenderAddress, _dm.Settings.EmailSettings.SenderEmail, true) != 0) {
                            CommonUIFunctions.DMMessageBox(this, DMResources.msgWarnOnDefaultSenderChange, MessageBoxButtons.OK, MessageBoxIcon.Information);
                        }

                        // DoSave runs through the progress dialog; a WaitProgressException from it
                        // is shown as a warning below.
                        WaitProgress.ShowDialog(new EventHandler<WorkerEventArgs>(DoSave), DMResources.msgSavingToDv);
                    }
                }
                catch(WaitProgressException wpe) {
                    CommonUIFunctions.DMMessageBox(this, wpe.Message, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
                finally {
                    Cursor = Cursors.Default;
                }
                // The form closes whether the save ran, was declined or failed; the flag keeps
                // CanClose from prompting during Close.
                _closedFromForm = true;
                this.Close();
            }
            else {
                this.Focus();
            }
        }

        private void DoSave(object sender, WorkerEventArgs args) {
            // Writes all loaded settings at once; it is the only save in this form.
            _dm.Settings.Save();
        }

        /// <summary>
        /// Updates the data.
        /// </summary>
        /// <returns></returns>
        private bool UpdateAssociatedObject(bool bShowMessage) {
            // Commits the current page's edits into the shared settings and returns false only
            // when validation fails. bShowMessage true enforces checks on OperDetails and the
            // e-mail pages; false, used by CanClose, skips them and is passed to
            // ValidateAndUpdate. Positions with no case, and the welcome and end pages, commit
            // nothing.
            switch(_CurrentPanel) {
                case ConfigPanels.WelcomeorDocType:
                    if(!_bSetupMode) {
                        ucDocType.UpdateOnExit();
                    }
                    break;          
                case ConfigPanels.DocGroupsorCodingFld:
                    if(!_bSetupMode) {
                        ucCodeFld.UpdateOnExit();
                    }
                    break;
                case ConfigPanels.Operators:
                    // Leaving Operators refreshes every page that lists operators, so later pages
                    // see added or removed operators.
                    ucPrivOper.RefreshSelectedPrivOperators();
                    ucPowerOper.RefreshSelectedPowerOperators();
                    ucSecurity.UpdateSecurity();
                    ucOperGroups.RefreshGroupOperators();
                    break;
                case ConfigPanels.PrivOper:
                    ucPrivOper.UpdatePrivOperators();
                    ucSecurity.UpdateSecurity();
                    break;
                case ConfigPanels.PowerOper:
                    ucPowerOper.UpdatePowerOperators();
                    break;
                case ConfigPanels.OperDetails:
                    // Outside setup mode, incomplete operator details block leaving only when
                    // validation is enforced.
                    if(bShowMessage && !_bSetupMode && !ucOperDetails.CanLeave()) {
                        return false;
                    }
                    ucSecurity.UpdateSecurity();
                    break;
                case ConfigPanels.DocRoutingorSecurity:
                    if(_bSetupMode) {
                        ucSecurity.UpdateSecurity();
                    }
                    else {
                        // Outside setup mode this position is the routing page, whose grid is
                        // rebuilt and whose list selection is cleared.
                        ucDocRouting.InitializeDataGrid();
                        ucDocRouting.MultiCombo.ListBox.SelectedIndex = -1;
                    }
                    break;
                case ConfigPanels.SecurityorOperGroups:
                    if(_bSetupMode) {
                        // In setup mode this position is the groups page; a failed group
                        // validation keeps the user on it.
                        if(ucOperGroups.ValidateAndUpdate(bShowMessage) == false) {
                            return false;
                        }
                    }
                    else {
                        ucSecurity.UpdateSecurity();
                    }
                    break;
                case ConfigPanels.OperGroupsorEmail:
                    if(_bSetupMode) {
                        // In setup mode this position is the e-mail page; the address and port are
                        // checked only when validation is enforced, but the notification settings
                        // are always copied.
                        if(bShowMessage) {
                            if (ucEmail.ValidateEmail() == false || ucEmail.ValidatePort() == false)
                                return false;
                        }
                        ucEmail.UpdateEmailNotification();
                    }
                    else if(ucOperGroups.ValidateAndUpdate(bShowMessage) == false) {
                            return false;
                    }
                    break;
                case ConfigPanels.EmailorFinish:
                    // Outside setup mode this position is the e-mail page, with the same checks
                    // and copy as above.
                    if(!_bSetupMode) {
                        if(bShowMessage) {
                            if (ucEmail.ValidateEmail() == false || ucEmail.ValidatePort() == false)
                                return false;
                        }
                        ucEmail.UpdateEmailNotification();
                    }
                    break;
            }
            // Reached by every position whose checks passed.
            return true;
        }

        /// <summary>
        /// Initialize the User Controls used in the configuration tool
        /// </summary>
        private void InitUserControls() {
            // Links are built for the current mode, and the current link is marked by passing it
            // as both the new and the previous position.
            ucNavigationPanel.GenerateLinks(_bSetupMode);
            ucNavigationPanel.ChangeLinkBehavior((int)_CurrentPanel, (int)_CurrentPanel);
            // Each page gets the DocumentManager to load its data; this runs on Load, after the
            // first page is already shown.
            ucDocGroups.InitReferenceCache(_dm);
            ucOperators.InitReferenceCache(_dm);
            ucPrivOper.InitReferenceCache(_dm);
            ucPowerOper.InitReferenceCache(_dm);
            ucSecurity.InitReferenceCache(_dm);
            ucOperGroups.InitOperatorGroupCache(_dm);
            ucEmail.InitReferenceCache(_dm);
            ucOperDetails.InitReferenceCache(_dm);
            ucDocType.InitDocTypeCache(_dm);
            ucCodeFld.InitReferenceCache(_dm);
            ucDocRouting.InitDocRouteCache(_dm);

            // The designer leaves every page in post-setup mode, so each page's mode is pushed
            // here; ucWelcome, ucFinish and ucNavigationPanel are not set here, the navigation
            // panel getting the mode through GenerateLinks.
            ucDocGroups.SetupMode   = _bSetupMode;
            ucSecurity.SetupMode    = _bSetupMode;
            ucOperators.SetupMode   = _bSetupMode;
            ucPrivOper.SetupMode    = _bSetupMode;
            ucPowerOper.SetupMode   = _bSetupMode;
            ucOperGroups.SetupMode  = _bSetupMode;
            ucDocType.SetupMode     = _bSetupMode;
            ucDocRouting.SetupMode  = _bSetupMode;
            ucCodeFld.SetupMode     = _bSetupMode;
            ucEmail.SetupMode       = _bSetupMode;
            ucOperDetails.SetupMode = _bSetupMode;
        }

        /// <summary>
        /// Context help is initialized for the configuration tool
        /// </summary>
        private void InitializeContextHelp() {
            // HTML context help file.
            _helpProvider = new Sage.UI.Help.HelpProvider();

            //help file
            _helpProvider.FormHelpFile = @"tsPath://Help/DMContext.chm";
            // Each button is given its own page inside the form's context help file.
            _helpProvider.Parent       = this;
            _helpProvider.SetHelpFile(btnBack, null);
            _helpProvider.SetHelpPage(btnBack, "Common_BackButton.htm");
            _helpProvider.SetHelpFile(btnNext, null);
            _helpProvider.SetHelpPage(btnNext, "Common_NextButton.htm");
            _helpProvider.SetHelpFile(btnCancel, null);
            _helpProvider.SetHelpPage(btnCancel, "Common_CancelButton.htm");
            _helpProvider.SetHelpFile(btnHelp, null);
            _helpProvider.SetHelpPage(btnHelp, "Common_HelpButton.htm");
            _helpProvider.SetHelpFile(btnFinish, null);
            // The Finish button starts with the page matching its initial label; SetCurrentPanel
            // replaces it when the end page is shown or hidden.
            _helpProvider.SetHelpPage(btnFinish, _bSetupMode ? "Settings_FinishLaterButton.htm" : "Settings_FinishButton.htm");
        }

        #region AppShell interface implementation
		/// <summary>
		/// Get/set the application shell used in the setup tools.
		/// </summary>
		public IAppShell AppShell {
			// Stored for the shell interface; nothing in this form reads it.
			get { return _appShell;  }
			set { _appShell = value; }
		}
		#endregion AppShell interface implementation

	}
}
