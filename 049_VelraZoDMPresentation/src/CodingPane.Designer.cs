#region Using directives
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

#endregion


namespace VelraZo.DMPresentation
{
    public partial class CodingPane : System.Windows.Forms.UserControl
    {
		#region Windows Form Designer generated code

		/// <summary>
		/// Dock order follows Controls.Add order; later-added Top panels sit above earlier ones.
		/// </summary>
		private void InitializeComponent()
		{
            this.pnlMain = new PanelThatIgnoresScrollWheel();
            this.pnlCustom = new System.Windows.Forms.Panel();
            this.pnlCustomBuffer = new System.Windows.Forms.Panel();
            this.pnlControls = new System.Windows.Forms.Panel();
            this.tabControl = new System.Windows.Forms.TabControl();
            this.tabPageClassification = new System.Windows.Forms.TabPage();
            this.pnlButtons = new System.Windows.Forms.Panel();
            this.cmdHelp = new System.Windows.Forms.Button();
            this.cmdCancel = new System.Windows.Forms.Button();
            this.cmdSave = new System.Windows.Forms.Button();
            this.cmdRoute = new System.Windows.Forms.Button();
            this.tabPageRouting = new System.Windows.Forms.TabPage();
            this.pnlRoutingControls = new System.Windows.Forms.Panel();
            this.lblRouteMissingData = new System.Windows.Forms.Label();
            this.pnlRouteGrid = new System.Windows.Forms.Panel();
            this.dataGridViewRouteRecipients = new System.Windows.Forms.DataGridView();
            this.dataGridViewRouteActions = new RouteActionDataGridView();
            this.pnlRouteStatus = new System.Windows.Forms.Panel();
            this.lblRouteDocumentStatusValue = new System.Windows.Forms.Label();
            this.lblRouteWorkflowStatusValue = new System.Windows.Forms.Label();
            this.lblRouteFinalOwnerValue = new System.Windows.Forms.Label();
            this.lblRouteSenderAlternateFOValue = new System.Windows.Forms.Label();
            this.lblRouteDocumentStatus = new System.Windows.Forms.Label();
            this.lblRouteWorkflowStatus = new System.Windows.Forms.Label();
            this.lblRouteSender = new System.Windows.Forms.Label();
            this.lblRouteFinalOwner = new System.Windows.Forms.Label();
            this.checkBoxRouteAlternateOwner = new System.Windows.Forms.CheckBox();
            this.pnlRouteActionControls = new System.Windows.Forms.Panel();
            this.pnlRouteComments = new System.Windows.Forms.Panel();
            this.textBoxRouteComments = new System.Windows.Forms.TextBox();
            this.pnlRouteCommentsLbl = new System.Windows.Forms.Panel();
            this.lblRouteComments = new System.Windows.Forms.Label();
            this.cboRouteForward = new System.Windows.Forms.ComboBox();
            this.cboRouteAction = new System.Windows.Forms.ComboBox();
            this.lblRouteFowardTo = new System.Windows.Forms.Label();
            this.lblRouteAction = new System.Windows.Forms.Label();
            this.pnlRouteWorkflowDates = new System.Windows.Forms.Panel();
            this.pnlRouteEditableDates = new System.Windows.Forms.Panel();
            this.dateTimePickerRouteExpiresAlert = new System.Windows.Forms.DateTimePicker();
            this.dateTimePickerRouteExpires = new System.Windows.Forms.DateTimePicker();
            this.dateTimePickerRouteDueAlert = new System.Windows.Forms.DateTimePicker();
            this.dateTimePickerRouteDue = new System.Windows.Forms.DateTimePicker();
            this.dateTimePickerRouteExpiresAlertTime = new System.Windows.Forms.DateTimePicker();
            this.dateTimePickerRouteExpiresTime = new System.Windows.Forms.DateTimePicker();
            this.dateTimePickerRouteDueAlertTime = new System.Windows.Forms.DateTimePicker();
            this.dateTimePickerRouteDueTime = new System.Windows.Forms.DateTimePicker();
            this.pnlRouteReadOnlyDates = new System.Windows.Forms.Panel();
            this.lblRouteExpiresAlertValue = new System.Windows.Forms.Label();
            this.lblRouteExpiresValue = new System.Windows.Forms.Label();
            this.lblRoueDueAlertValue = new System.Windows.Forms.Label();
            this.lblRouteDueValue = new System.Windows.Forms.Label();
            this.lblRouteWorkflowValue = new System.Windows.Forms.Label();
            this.lblRouteWorkflowType = new System.Windows.Forms.Label();
            this.lblRouteExpiresAlert = new System.Windows.Forms.Label();
            this.lblRouteExpires = new System.Windows.Forms.Label();
            this.lblRouteDueAlert = new System.Windows.Forms.Label();
            this.lblRouteDue = new System.Windows.Forms.Label();
            this.lblRouteWorkflow = new System.Windows.Forms.Label();
            this.cboRouteWorkflow = new System.Windows.Forms.ComboBox();
            this.pnlRoutingButtons = new System.Windows.Forms.Panel();
            this.cmdRouteSubmit = new System.Windows.Forms.Button();
            this.panelRouteButtonSpacer = new System.Windows.Forms.Panel();
            this.cmdRouteHelp = new System.Windows.Forms.Button();
            this.pnlSpacer = new System.Windows.Forms.Panel();
            this.pnlDivider = new System.Windows.Forms.Panel();
            this.pnlDocType = new System.Windows.Forms.Panel();
            this.lblReadonlyDocType = new System.Windows.Forms.Label();
            this.lblDocType = new System.Windows.Forms.Label();
            this.pnlRoutingMain = new System.Windows.Forms.Panel();
            this.pnlMain.SuspendLayout();
            this.tabControl.SuspendLayout();
            this.tabPageClassification.SuspendLayout();
            this.pnlButtons.SuspendLayout();
            this.tabPageRouting.SuspendLayout();
            this.pnlRoutingMain.SuspendLayout();
            this.pnlRoutingControls.SuspendLayout();
            this.pnlRouteGrid.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewRouteRecipients)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewRouteActions)).BeginInit();
            this.pnlRouteStatus.SuspendLayout();
            this.pnlRouteActionControls.SuspendLayout();
            this.pnlRouteComments.SuspendLayout();
            this.pnlRouteCommentsLbl.SuspendLayout();
            this.pnlRouteWorkflowDates.SuspendLayout();
            this.pnlRouteEditableDates.SuspendLayout();
            this.pnlRouteReadOnlyDates.SuspendLayout();
            this.pnlRoutingButtons.SuspendLayout();
            this.pnlDocType.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlMain
            // 
            this.pnlMain.AutoScroll = true;
            this.pnlMain.AutoScrollMinSize = new System.Drawing.Size(0, 220);
            this.pnlMain.Controls.Add(this.pnlCustom);
            this.pnlMain.Controls.Add(this.pnlCustomBuffer);
            this.pnlMain.Controls.Add(this.pnlControls);
            this.pnlMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlMain.Location = new System.Drawing.Point(3, 3);
            this.pnlMain.Name = "pnlMain";
            this.pnlMain.Size = new System.Drawing.Size(339, 590);
            this.pnlMain.TabIndex = 1;
            // 
            // pnlCustom
            // 
            this.pnlCustom.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlCustom.Location = new System.Drawing.Point(0, 80);
            this.pnlCustom.Name = "pnlCustom";
            this.pnlCustom.Size = new System.Drawing.Size(339, 96);
            this.pnlCustom.TabIndex = 1005;
            // 
            // pnlCustomBuffer
            // 
            this.pnlCustomBuffer.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlCustomBuffer.Location = new System.Drawing.Point(0, 70);
            this.pnlCustomBuffer.Name = "pnlCustomBuffer";
            this.pnlCustomBuffer.Size = new System.Drawing.Size(339, 10);
            this.pnlCustomBuffer.TabIndex = 1004;
            // 
            // pnlControls
            // 
            this.pnlControls.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlControls.Location = new System.Drawing.Point(0, 0);
            this.pnlControls.Name = "pnlControls";
            this.pnlControls.Size = new System.Drawing.Size(339, 70);
            this.pnlControls.TabIndex = 1002;
            // 
            // tabControl
            // 
            this.tabControl.Controls.Add(this.tabPageClassification);
            this.tabControl.Controls.Add(this.tabPageRouting);
            this.tabControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControl.Location = new System.Drawing.Point(0, 49);
            this.tabControl.Name = "tabControl";
            this.tabControl.SelectedIndex = 0;
            this.tabControl.Size = new System.Drawing.Size(353, 666);
            this.tabControl.TabIndex = 1004;
            // 
            // tabPageClassification
            // 
            this.tabPageClassification.BackColor = System.Drawing.SystemColors.Control;
            this.tabPageClassification.Controls.Add(this.pnlMain);
            this.tabPageClassification.Controls.Add(this.pnlButtons);
            this.tabPageClassification.Location = new System.Drawing.Point(4, 22);
            this.tabPageClassification.Name = "tabPageClassification";
            this.tabPageClassification.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageClassification.Size = new System.Drawing.Size(345, 640);
            this.tabPageClassification.TabIndex = 0;
            this.tabPageClassification.Text = "Classification";
            // 
            // pnlButtons
            // 
            this.pnlButtons.Controls.Add(this.cmdHelp);
            this.pnlButtons.Controls.Add(this.cmdCancel);
            this.pnlButtons.Controls.Add(this.cmdSave);
            this.pnlButtons.Controls.Add(this.cmdRoute);
            this.pnlButtons.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlButtons.Location = new System.Drawing.Point(3, 593);
            this.pnlButtons.Name = "pnlButtons";
            this.pnlButtons.Size = new System.Drawing.Size(339, 44);
            this.pnlButtons.TabIndex = 1006;
            // 
            // cmdHelp
            // 
            this.cmdHelp.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.cmdHelp.Location = new System.Drawing.Point(271, 12);
            this.cmdHelp.Name = "cmdHelp";
            this.cmdHelp.Size = new System.Drawing.Size(75, 23);
            this.cmdHelp.TabIndex = 3;
            this.cmdHelp.Text = global::VelraZo.DMPresentation.Resources.DMResources.cmdCodingPaneHelp;
            this.cmdHelp.Click += new System.EventHandler(this.cmdHelp_Click);
            this.cmdHelp.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnKeyDown_Help);
            // 
            // cmdCancel
            // 
            this.cmdCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cmdCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.cmdCancel.Location = new System.Drawing.Point(191, 12);
            this.cmdCancel.Name = "cmdCancel";
            this.cmdCancel.Size = new System.Drawing.Size(75, 23);
            this.cmdCancel.TabIndex = 2;
            this.cmdCancel.Text = global::VelraZo.DMPresentation.Resources.DMResources.cmdCodingPaneCancel;
            this.cmdCancel.Click += new System.EventHandler(this.cmdCancel_Click);
            this.cmdCancel.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnKeyDown_Cancel);
            // 
            // cmdSave
            // 
            this.cmdSave.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.cmdSave.Location = new System.Drawing.Point(111, 12);
            this.cmdSave.Name = "cmdSave";
            this.cmdSave.Size = new System.Drawing.Size(75, 23);
            this.cmdSave.TabIndex = 1;
            this.cmdSave.Text = global::VelraZo.DMPresentation.Resources.DMResources.cmdCodingPaneSave;
            this.cmdSave.Click += new System.EventHandler(this.cmdSave_Click);
            this.cmdSave.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnKeyDown_Save);
            // 
            // cmdRoute
            // 
            this.cmdRoute.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.cmdRoute.Location = new System.Drawing.Point(25, 12);
            this.cmdRoute.Name = "cmdRoute";
            this.cmdRoute.Size = new System.Drawing.Size(80, 23);
            this.cmdRoute.TabIndex = 0;
            this.cmdRoute.Text = global::VelraZo.DMPresentation.Resources.DMResources.cmdCodingPaneSendToInbox;
            this.cmdRoute.Click += new System.EventHandler(this.cmdRoute_Click);
            this.cmdRoute.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnKeyDown_Route);
            // 
            // tabPageRouting
            // 
            this.tabPageRouting.BackColor = System.Drawing.SystemColors.Control;
            this.tabPageRouting.Controls.Add(this.pnlRoutingMain);
            this.tabPageRouting.Controls.Add(this.pnlRoutingButtons);
            this.tabPageRouting.Location = new System.Drawing.Point(4, 22);
            this.tabPageRouting.Name = "tabPageRouting";
            this.tabPageRouting.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageRouting.Size = new System.Drawing.Size(345, 640);
            this.tabPageRouting.TabIndex = 1;
            this.tabPageRouting.Text = "Routing";
            // 
            // pnlRoutingControls
            // 
            this.pnlRoutingControls.Controls.Add(this.lblRouteMissingData);
            this.pnlRoutingControls.Controls.Add(this.pnlRouteGrid);
            this.pnlRoutingControls.Controls.Add(this.pnlRouteStatus);
            this.pnlRoutingControls.Controls.Add(this.pnlRouteActionControls);
            this.pnlRoutingControls.Controls.Add(this.pnlRouteWorkflowDates);
            this.pnlRoutingControls.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlRoutingControls.Location = new System.Drawing.Point(3, 3);
            this.pnlRoutingControls.Name = "pnlRoutingControls";
            this.pnlRoutingControls.Size = new System.Drawing.Size(339, 634);
            this.pnlRoutingControls.TabIndex = 0;
            // 
            // lblRouteMissingData
            // 
            this.lblRouteMissingData.AutoSize = true;
            this.lblRouteMissingData.Location = new System.Drawing.Point(15, 11);
            this.lblRouteMissingData.Name = "lblRouteMissingData";
            this.lblRouteMissingData.Size = new System.Drawing.Size(0, 13);
            this.lblRouteMissingData.TabIndex = 9;
            // 
            // pnlRouteGrid
            // 
            this.pnlRouteGrid.Controls.Add(this.dataGridViewRouteRecipients);
            this.pnlRouteGrid.Controls.Add(this.dataGridViewRouteActions);
            this.pnlRouteGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlRouteGrid.Location = new System.Drawing.Point(0, 141);
            this.pnlRouteGrid.Name = "pnlRouteGrid";
            this.pnlRouteGrid.Padding = new System.Windows.Forms.Padding(10, 0, 10, 0);
            this.pnlRouteGrid.Size = new System.Drawing.Size(339, 260);
            this.pnlRouteGrid.TabIndex = 1;
            // 
            // dataGridViewRouteRecipients
            // 
            this.dataGridViewRouteRecipients.AllowUserToAddRows = false;
            this.dataGridViewRouteRecipients.AllowUserToDeleteRows = false;
            this.dataGridViewRouteRecipients.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridViewRouteRecipients.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dataGridViewRouteRecipients.Location = new System.Drawing.Point(10, 0);
            this.dataGridViewRouteRecipients.Name = "dataGridViewRouteRecipients";
            this.dataGridViewRouteRecipients.Size = new System.Drawing.Size(319, 260);
            this.dataGridViewRouteRecipients.TabIndex = 0;
            // 
            // dataGridViewRouteActions
            // 
            this.dataGridViewRouteActions.AllowUserToAddRows = false;
            this.dataGridViewRouteActions.AllowUserToDeleteRows = false;
            this.dataGridViewRouteActions.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridViewRouteActions.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dataGridViewRouteActions.Location = new System.Drawing.Point(10, 0);
            this.dataGridViewRouteActions.MultiSelect = false;
            this.dataGridViewRouteActions.Name = "dataGridViewRouteActions";
            this.dataGridViewRouteActions.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dataGridViewRouteActions.Size = new System.Drawing.Size(319, 260);
            this.dataGridViewRouteActions.TabIndex = 0;
            this.dataGridViewRouteActions.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridViewRouteActions_CellDoubleClick);
            this.dataGridViewRouteActions.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.dataGridViewRouteActions_KeyPress);
            // 
            // pnlRouteStatus
            // 
            this.pnlRouteStatus.Controls.Add(this.lblRouteDocumentStatusValue);
            this.pnlRouteStatus.Controls.Add(this.lblRouteWorkflowStatusValue);
            this.pnlRouteStatus.Controls.Add(this.lblRouteFinalOwnerValue);
            this.pnlRouteStatus.Controls.Add(this.lblRouteSenderAlternateFOValue);
            this.pnlRouteStatus.Controls.Add(this.lblRouteDocumentStatus);
            this.pnlRouteStatus.Controls.Add(this.lblRouteWorkflowStatus);
            this.pnlRouteStatus.Controls.Add(this.lblRouteSender);
            this.pnlRouteStatus.Controls.Add(this.lblRouteFinalOwner);
            this.pnlRouteStatus.Controls.Add(this.checkBoxRouteAlternateOwner);
            this.pnlRouteStatus.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlRouteStatus.Location = new System.Drawing.Point(0, 401);
            this.pnlRouteStatus.Name = "pnlRouteStatus";
            this.pnlRouteStatus.Size = new System.Drawing.Size(339, 86);
            this.pnlRouteStatus.TabIndex = 3;
            // 
            // lblRouteDocumentStatusValue
            // 
            this.lblRouteDocumentStatusValue.AutoSize = true;
            this.lblRouteDocumentStatusValue.Location = new System.Drawing.Point(147, 68);
            this.lblRouteDocumentStatusValue.Name = "lblRouteDocumentStatusValue";
            this.lblRouteDocumentStatusValue.Size = new System.Drawing.Size(117, 13);
            this.lblRouteDocumentStatusValue.TabIndex = 8;
            this.lblRouteDocumentStatusValue.Text = "Document status value";
            // 
            // lblRouteWorkflowStatusValue
            // 
            this.lblRouteWorkflowStatusValue.AutoSize = true;
            this.lblRouteWorkflowStatusValue.Location = new System.Drawing.Point(147, 48);
            this.lblRouteWorkflowStatusValue.Name = "lblRouteWorkflowStatusValue";
            this.lblRouteWorkflowStatusValue.Size = new System.Drawing.Size(114, 13);
            this.lblRouteWorkflowStatusValue.TabIndex = 7;
            this.lblRouteWorkflowStatusValue.Text = "Workflow status value";
            // 
            // lblRouteFinalOwnerValue
            // 
            this.lblRouteFinalOwnerValue.AutoSize = true;
            this.lblRouteFinalOwnerValue.Location = new System.Drawing.Point(147, 6);
            this.lblRouteFinalOwnerValue.Name = "lblRouteFinalOwnerValue";
            this.lblRouteFinalOwnerValue.Size = new System.Drawing.Size(91, 13);
            this.lblRouteFinalOwnerValue.TabIndex = 6;
            this.lblRouteFinalOwnerValue.Text = "Final owner value";
            // 
            // lblRouteSenderAlternateFOValue
            // 
            this.lblRouteSenderAlternateFOValue.AutoSize = true;
            this.lblRouteSenderAlternateFOValue.Location = new System.Drawing.Point(147, 26);
            this.lblRouteSenderAlternateFOValue.Name = "lblRouteSenderAlternateFOValue";
            this.lblRouteSenderAlternateFOValue.Size = new System.Drawing.Size(148, 13);
            this.lblRouteSenderAlternateFOValue.TabIndex = 5;
            this.lblRouteSenderAlternateFOValue.Text = "Sender or Alternate FO value";
            // 
            // lblRouteDocumentStatus
            // 
            this.lblRouteDocumentStatus.AutoSize = true;
            this.lblRouteDocumentStatus.Location = new System.Drawing.Point(12, 67);
            this.lblRouteDocumentStatus.Name = "lblRouteDocumentStatus";
            this.lblRouteDocumentStatus.Size = new System.Drawing.Size(92, 13);
            this.lblRouteDocumentStatus.TabIndex = 3;
            this.lblRouteDocumentStatus.Text = "Document status:";
            // 
            // lblRouteWorkflowStatus
            // 
            this.lblRouteWorkflowStatus.AutoSize = true;
            this.lblRouteWorkflowStatus.Location = new System.Drawing.Point(12, 47);
            this.lblRouteWorkflowStatus.Name = "lblRouteWorkflowStatus";
            this.lblRouteWorkflowStatus.Size = new System.Drawing.Size(81, 13);
            this.lblRouteWorkflowStatus.TabIndex = 2;
            this.lblRouteWorkflowStatus.Text = "Routing status:";
            // 
            // lblRouteSender
            // 
            this.lblRouteSender.AutoSize = true;
            this.lblRouteSender.Location = new System.Drawing.Point(12, 26);
            this.lblRouteSender.Name = "lblRouteSender";
            this.lblRouteSender.Size = new System.Drawing.Size(45, 13);
            this.lblRouteSender.TabIndex = 1;
            this.lblRouteSender.Text = "Sender:";
            // 
            // lblRouteFinalOwner
            // 
            this.lblRouteFinalOwner.AutoSize = true;
            this.lblRouteFinalOwner.Location = new System.Drawing.Point(12, 6);
            this.lblRouteFinalOwner.Name = "lblRouteFinalOwner";
            this.lblRouteFinalOwner.Size = new System.Drawing.Size(66, 13);
            this.lblRouteFinalOwner.TabIndex = 0;
            this.lblRouteFinalOwner.Text = "Final owner:";
            // 
            // checkBoxRouteAlternateOwner
            // 
            this.checkBoxRouteAlternateOwner.AutoSize = true;
            this.checkBoxRouteAlternateOwner.Location = new System.Drawing.Point(15, 25);
            this.checkBoxRouteAlternateOwner.Name = "checkBoxRouteAlternateOwner";
            this.checkBoxRouteAlternateOwner.Size = new System.Drawing.Size(131, 17);
            this.checkBoxRouteAlternateOwner.TabIndex = 4;
            this.checkBoxRouteAlternateOwner.Text = "Alternate final owner:";
            this.checkBoxRouteAlternateOwner.UseVisualStyleBackColor = true;
            // 
            // pnlRouteActionControls
            // 
            this.pnlRouteActionControls.Controls.Add(this.pnlRouteComments);
            this.pnlRouteActionControls.Controls.Add(this.cboRouteForward);
            this.pnlRouteActionControls.Controls.Add(this.cboRouteAction);
            this.pnlRouteActionControls.Controls.Add(this.lblRouteFowardTo);
            this.pnlRouteActionControls.Controls.Add(this.lblRouteAction);
            this.pnlRouteActionControls.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlRouteActionControls.Location = new System.Drawing.Point(0, 487);
            this.pnlRouteActionControls.Name = "pnlRouteActionControls";
            this.pnlRouteActionControls.Size = new System.Drawing.Size(339, 110);
            this.pnlRouteActionControls.TabIndex = 2;
            // 
            // pnlRouteComments
            // 
            this.pnlRouteComments.Controls.Add(this.textBoxRouteComments);
            this.pnlRouteComments.Controls.Add(this.pnlRouteCommentsLbl);
            this.pnlRouteComments.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlRouteComments.Location = new System.Drawing.Point(0, 48);
            this.pnlRouteComments.Name = "pnlRouteComments";
            this.pnlRouteComments.Padding = new System.Windows.Forms.Padding(0, 0, 10, 0);
            this.pnlRouteComments.Size = new System.Drawing.Size(339, 62);
            this.pnlRouteComments.TabIndex = 2;
            // 
            // textBoxRouteComments
            // 
            this.textBoxRouteComments.Dock = System.Windows.Forms.DockStyle.Fill;
            this.textBoxRouteComments.Location = new System.Drawing.Point(150, 0);
            this.textBoxRouteComments.MaxLength = 250;
            this.textBoxRouteComments.Multiline = true;
            this.textBoxRouteComments.Name = "textBoxRouteComments";
            this.textBoxRouteComments.Size = new System.Drawing.Size(179, 62);
            this.textBoxRouteComments.TabIndex = 0;
            // 
            // pnlRouteCommentsLbl
            // 
            this.pnlRouteCommentsLbl.Controls.Add(this.lblRouteComments);
            this.pnlRouteCommentsLbl.Dock = System.Windows.Forms.DockStyle.Left;
            this.pnlRouteCommentsLbl.Location = new System.Drawing.Point(0, 0);
            this.pnlRouteCommentsLbl.Name = "pnlRouteCommentsLbl";
            this.pnlRouteCommentsLbl.Size = new System.Drawing.Size(150, 62);
            this.pnlRouteCommentsLbl.TabIndex = 6;
            // 
            // lblRouteComments
            // 
            this.lblRouteComments.AutoSize = true;
            this.lblRouteComments.Location = new System.Drawing.Point(12, 26);
            this.lblRouteComments.Name = "lblRouteComments";
            this.lblRouteComments.Size = new System.Drawing.Size(61, 13);
            this.lblRouteComments.TabIndex = 0;
            this.lblRouteComments.Text = "Comments:";
            // 
            // cboRouteForward
            // 
            this.cboRouteForward.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboRouteForward.FormattingEnabled = true;
            this.cboRouteForward.Location = new System.Drawing.Point(150, 24);
            this.cboRouteForward.Name = "cboRouteForward";
            this.cboRouteForward.Size = new System.Drawing.Size(166, 21);
            this.cboRouteForward.TabIndex = 1;
            this.cboRouteForward.SelectionChangeCommitted += new System.EventHandler(this.cboRouteForward_SelectionChangeCommitted);
            // 
            // cboRouteAction
            // 
            this.cboRouteAction.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboRouteAction.FormattingEnabled = true;
            this.cboRouteAction.Location = new System.Drawing.Point(150, 1);
            this.cboRouteAction.Name = "cboRouteAction";
            this.cboRouteAction.Size = new System.Drawing.Size(166, 21);
            this.cboRouteAction.TabIndex = 0;
            this.cboRouteAction.SelectionChangeCommitted += new System.EventHandler(this.cboRouteAction_SelectionChangeCommitted);
            // 
            // lblRouteFowardTo
            // 
            this.lblRouteFowardTo.AutoSize = true;
            this.lblRouteFowardTo.Location = new System.Drawing.Point(12, 27);
            this.lblRouteFowardTo.Name = "lblRouteFowardTo";
            this.lblRouteFowardTo.Size = new System.Drawing.Size(64, 13);
            this.lblRouteFowardTo.TabIndex = 1;
            this.lblRouteFowardTo.Text = "Forward to:";
            // 
            // lblRouteAction
            // 
            this.lblRouteAction.AutoSize = true;
            this.lblRouteAction.Location = new System.Drawing.Point(12, 4);
            this.lblRouteAction.Name = "lblRouteAction";
            this.lblRouteAction.Size = new System.Drawing.Size(41, 13);
            this.lblRouteAction.TabIndex = 0;
            this.lblRouteAction.Text = "Action:";
            // 
            // pnlRouteWorkflowDates
            // 
            this.pnlRouteWorkflowDates.Controls.Add(this.pnlRouteEditableDates);
            this.pnlRouteWorkflowDates.Controls.Add(this.pnlRouteReadOnlyDates);
            this.pnlRouteWorkflowDates.Controls.Add(this.lblRouteWorkflowValue);
            this.pnlRouteWorkflowDates.Controls.Add(this.lblRouteWorkflowType);
            this.pnlRouteWorkflowDates.Controls.Add(this.lblRouteExpiresAlert);
            this.pnlRouteWorkflowDates.Controls.Add(this.lblRouteExpires);
            this.pnlRouteWorkflowDates.Controls.Add(this.lblRouteDueAlert);
            this.pnlRouteWorkflowDates.Controls.Add(this.lblRouteDue);
            this.pnlRouteWorkflowDates.Controls.Add(this.lblRouteWorkflow);
            this.pnlRouteWorkflowDates.Controls.Add(this.cboRouteWorkflow);
            this.pnlRouteWorkflowDates.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlRouteWorkflowDates.Location = new System.Drawing.Point(0, 0);
            this.pnlRouteWorkflowDates.Name = "pnlRouteWorkflowDates";
            this.pnlRouteWorkflowDates.Size = new System.Drawing.Size(339, 141);
            this.pnlRouteWorkflowDates.TabIndex = 0;
            // 
            // pnlRouteEditableDates
            // 
            this.pnlRouteEditableDates.Controls.Add(this.dateTimePickerRouteExpiresAlert);
            this.pnlRouteEditableDates.Controls.Add(this.dateTimePickerRouteExpires);
            this.pnlRouteEditableDates.Controls.Add(this.dateTimePickerRouteDueAlert);
            this.pnlRouteEditableDates.Controls.Add(this.dateTimePickerRouteDue);
            this.pnlRouteEditableDates.Controls.Add(this.dateTimePickerRouteExpiresAlertTime);
            this.pnlRouteEditableDates.Controls.Add(this.dateTimePickerRouteExpiresTime);
            this.pnlRouteEditableDates.Controls.Add(this.dateTimePickerRouteDueAlertTime);
            this.pnlRouteEditableDates.Controls.Add(this.dateTimePickerRouteDueTime);
            this.pnlRouteEditableDates.Location = new System.Drawing.Point(109, 29);
            this.pnlRouteEditableDates.Name = "pnlRouteEditableDates";
            this.pnlRouteEditableDates.Size = new System.Drawing.Size(207, 89);
            this.pnlRouteEditableDates.TabIndex = 6;
            // 
            // dateTimePickerRouteExpiresAlert
            // 
            this.dateTimePickerRouteExpiresAlert.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.dateTimePickerRouteExpiresAlert.Location = new System.Drawing.Point(0, 66);
            this.dateTimePickerRouteExpiresAlert.Name = "dateTimePickerRouteExpiresAlert";
            this.dateTimePickerRouteExpiresAlert.ShowCheckBox = true;
            this.dateTimePickerRouteExpiresAlert.Size = new System.Drawing.Size(100, 20);
            this.dateTimePickerRouteExpiresAlert.TabIndex = 7;
            // 
            // dateTimePickerRouteExpires
            // 
            this.dateTimePickerRouteExpires.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.dateTimePickerRouteExpires.Location = new System.Drawing.Point(0, 44);
            this.dateTimePickerRouteExpires.Name = "dateTimePickerRouteExpires";
            this.dateTimePickerRouteExpires.Size = new System.Drawing.Size(100, 20);
            this.dateTimePickerRouteExpires.TabIndex = 5;
            // 
            // dateTimePickerRouteDueAlert
            // 
            this.dateTimePickerRouteDueAlert.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.dateTimePickerRouteDueAlert.Location = new System.Drawing.Point(0, 22);
            this.dateTimePickerRouteDueAlert.Name = "dateTimePickerRouteDueAlert";
            this.dateTimePickerRouteDueAlert.ShowCheckBox = true;
            this.dateTimePickerRouteDueAlert.Size = new System.Drawing.Size(100, 20);
            this.dateTimePickerRouteDueAlert.TabIndex = 3;
            // 
            // dateTimePickerRouteDue
            // 
            this.dateTimePickerRouteDue.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.dateTimePickerRouteDue.Location = new System.Drawing.Point(0, 0);
            this.dateTimePickerRouteDue.Name = "dateTimePickerRouteDue";
            this.dateTimePickerRouteDue.Size = new System.Drawing.Size(100, 20);
            this.dateTimePickerRouteDue.TabIndex = 1;
            // 
            // dateTimePickerRouteExpiresAlertTime
            // 
            this.dateTimePickerRouteExpiresAlertTime.Format = System.Windows.Forms.DateTimePickerFormat.Time;
            this.dateTimePickerRouteExpiresAlertTime.Location = new System.Drawing.Point(104, 66);
            this.dateTimePickerRouteExpiresAlertTime.Name = "dateTimePickerRouteExpiresAlertTime";
            this.dateTimePickerRouteExpiresAlertTime.ShowUpDown = true;
            this.dateTimePickerRouteExpiresAlertTime.Size = new System.Drawing.Size(100, 20);
            this.dateTimePickerRouteExpiresAlertTime.TabIndex = 8;
            // 
            // dateTimePickerRouteExpiresTime
            // 
            this.dateTimePickerRouteExpiresTime.Format = System.Windows.Forms.DateTimePickerFormat.Time;
            this.dateTimePickerRouteExpiresTime.Location = new System.Drawing.Point(104, 44);
            this.dateTimePickerRouteExpiresTime.Name = "dateTimePickerRouteExpiresTime";
            this.dateTimePickerRouteExpiresTime.ShowUpDown = true;
            this.dateTimePickerRouteExpiresTime.Size = new System.Drawing.Size(100, 20);
            this.dateTimePickerRouteExpiresTime.TabIndex = 6;
            // 
            // dateTimePickerRouteDueAlertTime
            // 
            this.dateTimePickerRouteDueAlertTime.Format = System.Windows.Forms.DateTimePickerFormat.Time;
            this.dateTimePickerRouteDueAlertTime.Location = new System.Drawing.Point(104, 22);
            this.dateTimePickerRouteDueAlertTime.Name = "dateTimePickerRouteDueAlertTime";
            this.dateTimePickerRouteDueAlertTime.ShowUpDown = true;
            this.dateTimePickerRouteDueAlertTime.Size = new System.Drawing.Size(100, 20);
            this.dateTimePickerRouteDueAlertTime.TabIndex = 4;
            // 
            // dateTimePickerRouteDueTime
            // 
            this.dateTimePickerRouteDueTime.Format = System.Windows.Forms.DateTimePickerFormat.Time;
            this.dateTimePickerRouteDueTime.Location = new System.Drawing.Point(105, 0);
            this.dateTimePickerRouteDueTime.Name = "dateTimePickerRouteDueTime";
            this.dateTimePickerRouteDueTime.ShowUpDown = true;
            this.dateTimePickerRouteDueTime.Size = new System.Drawing.Size(99, 20);
            this.dateTimePickerRouteDueTime.TabIndex = 2;
            // 
            // pnlRouteReadOnlyDates
            // 
            this.pnlRouteReadOnlyDates.Controls.Add(this.lblRouteExpiresAlertValue);
            this.pnlRouteReadOnlyDates.Controls.Add(this.lblRouteExpiresValue);
            this.pnlRouteReadOnlyDates.Controls.Add(this.lblRoueDueAlertValue);
            this.pnlRouteReadOnlyDates.Controls.Add(this.lblRouteDueValue);
            this.pnlRouteReadOnlyDates.Location = new System.Drawing.Point(109, 28);
            this.pnlRouteReadOnlyDates.Name = "pnlRouteReadOnlyDates";
            this.pnlRouteReadOnlyDates.Size = new System.Drawing.Size(207, 90);
            this.pnlRouteReadOnlyDates.TabIndex = 7;
            // 
            // lblRouteExpiresAlertValue
            // 
            this.lblRouteExpiresAlertValue.AutoSize = true;
            this.lblRouteExpiresAlertValue.Location = new System.Drawing.Point(3, 71);
            this.lblRouteExpiresAlertValue.Name = "lblRouteExpiresAlertValue";
            this.lblRouteExpiresAlertValue.Size = new System.Drawing.Size(96, 13);
            this.lblRouteExpiresAlertValue.TabIndex = 3;
            this.lblRouteExpiresAlertValue.Text = "expires alert value";
            // 
            // lblRouteExpiresValue
            // 
            this.lblRouteExpiresValue.AutoSize = true;
            this.lblRouteExpiresValue.Location = new System.Drawing.Point(3, 49);
            this.lblRouteExpiresValue.Name = "lblRouteExpiresValue";
            this.lblRouteExpiresValue.Size = new System.Drawing.Size(71, 13);
            this.lblRouteExpiresValue.TabIndex = 2;
            this.lblRouteExpiresValue.Text = "expires value";
            // 
            // lblRoueDueAlertValue
            // 
            this.lblRoueDueAlertValue.AutoSize = true;
            this.lblRoueDueAlertValue.Location = new System.Drawing.Point(3, 27);
            this.lblRoueDueAlertValue.Name = "lblRoueDueAlertValue";
            this.lblRoueDueAlertValue.Size = new System.Drawing.Size(80, 13);
            this.lblRoueDueAlertValue.TabIndex = 1;
            this.lblRoueDueAlertValue.Text = "Due alert value";
            // 
            // lblRouteDueValue
            // 
            this.lblRouteDueValue.AutoSize = true;
            this.lblRouteDueValue.Location = new System.Drawing.Point(4, 5);
            this.lblRouteDueValue.Name = "lblRouteDueValue";
            this.lblRouteDueValue.Size = new System.Drawing.Size(55, 13);
            this.lblRouteDueValue.TabIndex = 0;
            this.lblRouteDueValue.Text = "Due value";
            // 
            // lblRouteWorkflowValue
            // 
            this.lblRouteWorkflowValue.AutoSize = true;
            this.lblRouteWorkflowValue.Location = new System.Drawing.Point(113, 8);
            this.lblRouteWorkflowValue.Name = "lblRouteWorkflowValue";
            this.lblRouteWorkflowValue.Size = new System.Drawing.Size(79, 13);
            this.lblRouteWorkflowValue.TabIndex = 8;
            this.lblRouteWorkflowValue.Text = "workflow value";
            // 
            // lblRouteWorkflowType
            // 
            this.lblRouteWorkflowType.AutoSize = true;
            this.lblRouteWorkflowType.Location = new System.Drawing.Point(11, 123);
            this.lblRouteWorkflowType.Name = "lblRouteWorkflowType";
            this.lblRouteWorkflowType.Size = new System.Drawing.Size(78, 13);
            this.lblRouteWorkflowType.TabIndex = 7;
            this.lblRouteWorkflowType.Text = "Parallel routing";
            // 
            // lblRouteExpiresAlert
            // 
            this.lblRouteExpiresAlert.AutoSize = true;
            this.lblRouteExpiresAlert.Location = new System.Drawing.Point(11, 99);
            this.lblRouteExpiresAlert.Name = "lblRouteExpiresAlert";
            this.lblRouteExpiresAlert.Size = new System.Drawing.Size(71, 13);
            this.lblRouteExpiresAlert.TabIndex = 5;
            this.lblRouteExpiresAlert.Text = "Expires alert:";
            // 
            // lblRouteExpires
            // 
            this.lblRouteExpires.AutoSize = true;
            this.lblRouteExpires.Location = new System.Drawing.Point(11, 77);
            this.lblRouteExpires.Name = "lblRouteExpires";
            this.lblRouteExpires.Size = new System.Drawing.Size(46, 13);
            this.lblRouteExpires.TabIndex = 4;
            this.lblRouteExpires.Text = "Expires:";
            // 
            // lblRouteDueAlert
            // 
            this.lblRouteDueAlert.AutoSize = true;
            this.lblRouteDueAlert.Location = new System.Drawing.Point(12, 55);
            this.lblRouteDueAlert.Name = "lblRouteDueAlert";
            this.lblRouteDueAlert.Size = new System.Drawing.Size(55, 13);
            this.lblRouteDueAlert.TabIndex = 3;
            this.lblRouteDueAlert.Text = "Due alert:";
            // 
            // lblRouteDue
            // 
            this.lblRouteDue.AutoSize = true;
            this.lblRouteDue.Location = new System.Drawing.Point(12, 33);
            this.lblRouteDue.Name = "lblRouteDue";
            this.lblRouteDue.Size = new System.Drawing.Size(30, 13);
            this.lblRouteDue.TabIndex = 2;
            this.lblRouteDue.Text = "Due:";
            // 
            // lblRouteWorkflow
            // 
            this.lblRouteWorkflow.AutoSize = true;
            this.lblRouteWorkflow.Location = new System.Drawing.Point(12, 8);
            this.lblRouteWorkflow.Name = "lblRouteWorkflow";
            this.lblRouteWorkflow.Size = new System.Drawing.Size(64, 13);
            this.lblRouteWorkflow.TabIndex = 1;
            this.lblRouteWorkflow.Text = "Routing list:";
            // 
            // cboRouteWorkflow
            // 
            this.cboRouteWorkflow.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboRouteWorkflow.FormattingEnabled = true;
            this.cboRouteWorkflow.Location = new System.Drawing.Point(109, 5);
            this.cboRouteWorkflow.Name = "cboRouteWorkflow";
            this.cboRouteWorkflow.Size = new System.Drawing.Size(204, 21);
            this.cboRouteWorkflow.TabIndex = 0;
            // 
            // pnlRoutingButtons
            // 
            this.pnlRoutingButtons.Controls.Add(this.cmdRouteSubmit);
            this.pnlRoutingButtons.Controls.Add(this.panelRouteButtonSpacer);
            this.pnlRoutingButtons.Controls.Add(this.cmdRouteHelp);
            this.pnlRoutingButtons.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlRoutingButtons.Location = new System.Drawing.Point(0, 597);
            this.pnlRoutingButtons.Margin = new System.Windows.Forms.Padding(7);
            this.pnlRoutingButtons.Name = "pnlRoutingButtons";
            this.pnlRoutingButtons.Padding = new System.Windows.Forms.Padding(10, 7, 10, 7);
            this.pnlRoutingButtons.Size = new System.Drawing.Size(339, 37);
            this.pnlRoutingButtons.TabIndex = 3;
            // 
            // cmdRouteSubmit
            // 
            this.cmdRouteSubmit.Dock = System.Windows.Forms.DockStyle.Right;
            this.cmdRouteSubmit.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.cmdRouteSubmit.Location = new System.Drawing.Point(169, 7);
            this.cmdRouteSubmit.Margin = new System.Windows.Forms.Padding(9, 0, 0, 0);
            this.cmdRouteSubmit.Name = "cmdRouteSubmit";
            this.cmdRouteSubmit.Size = new System.Drawing.Size(75, 23);
            this.cmdRouteSubmit.TabIndex = 0;
            this.cmdRouteSubmit.Text = "&Route";
            this.cmdRouteSubmit.UseVisualStyleBackColor = true;
            this.cmdRouteSubmit.Click += new System.EventHandler(this.cmdRouteSubmit_Click);
            // 
            // panelRouteButtonSpacer
            // 
            this.panelRouteButtonSpacer.Dock = System.Windows.Forms.DockStyle.Right;
            this.panelRouteButtonSpacer.Location = new System.Drawing.Point(244, 7);
            this.panelRouteButtonSpacer.Name = "panelRouteButtonSpacer";
            this.panelRouteButtonSpacer.Size = new System.Drawing.Size(10, 23);
            this.panelRouteButtonSpacer.TabIndex = 2;
            // 
            // cmdRouteHelp
            // 
            this.cmdRouteHelp.Dock = System.Windows.Forms.DockStyle.Right;
            this.cmdRouteHelp.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.cmdRouteHelp.Location = new System.Drawing.Point(254, 7);
            this.cmdRouteHelp.Name = "cmdRouteHelp";
            this.cmdRouteHelp.Size = new System.Drawing.Size(75, 23);
            this.cmdRouteHelp.TabIndex = 1;
            this.cmdRouteHelp.Text = "He&lp";
            this.cmdRouteHelp.UseVisualStyleBackColor = true;
            this.cmdRouteHelp.Click += new System.EventHandler(this.cmdRouteHelp_Click);
            this.cmdRouteHelp.KeyDown += new System.Windows.Forms.KeyEventHandler(this.cmdRouteHelp_KeyDown);
            // 
            // pnlSpacer
            // 
            this.pnlSpacer.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlSpacer.Location = new System.Drawing.Point(0, 42);
            this.pnlSpacer.Name = "pnlSpacer";
            this.pnlSpacer.Size = new System.Drawing.Size(353, 7);
            this.pnlSpacer.TabIndex = 1005;
            // 
            // pnlDivider
            // 
            this.pnlDivider.BackColor = System.Drawing.Color.Black;
            this.pnlDivider.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlDivider.Location = new System.Drawing.Point(0, 40);
            this.pnlDivider.Name = "pnlDivider";
            this.pnlDivider.Size = new System.Drawing.Size(353, 2);
            this.pnlDivider.TabIndex = 1000;
            // 
            // pnlDocType
            // 
            this.pnlDocType.BackColor = System.Drawing.SystemColors.Control;
            this.pnlDocType.Controls.Add(this.lblReadonlyDocType);
            this.pnlDocType.Controls.Add(this.lblDocType);
            this.pnlDocType.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlDocType.Location = new System.Drawing.Point(0, 0);
            this.pnlDocType.Name = "pnlDocType";
            this.pnlDocType.Size = new System.Drawing.Size(353, 40);
            this.pnlDocType.TabIndex = 0;
            // 
            // lblReadonlyDocType
            // 
            this.lblReadonlyDocType.BackColor = System.Drawing.Color.Transparent;
            this.lblReadonlyDocType.Location = new System.Drawing.Point(164, 0);
            this.lblReadonlyDocType.Name = "lblReadonlyDocType";
            this.lblReadonlyDocType.Size = new System.Drawing.Size(124, 37);
            this.lblReadonlyDocType.TabIndex = 19;
            // 
            // lblDocType
            // 
            this.lblDocType.BackColor = System.Drawing.Color.Transparent;
            this.lblDocType.Location = new System.Drawing.Point(7, 11);
            this.lblDocType.Name = "lblDocType";
            this.lblDocType.Size = new System.Drawing.Size(150, 16);
            this.lblDocType.TabIndex = 18;
            this.lblDocType.Text = "Document type:";
            this.lblDocType.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // pnlRoutingMain
            // 
            this.pnlRoutingMain.AutoScroll = true;
            this.pnlRoutingMain.AutoScrollMinSize = new System.Drawing.Size(0, 450);
            this.pnlRoutingMain.Controls.Add(this.pnlRoutingControls);
            this.pnlRoutingMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlRoutingMain.Location = new System.Drawing.Point(10, 0);
            this.pnlRoutingMain.Name = "pnlRoutingMain";
            this.pnlRoutingMain.Size = new System.Drawing.Size(319, 260);
            this.pnlRoutingMain.TabIndex = 0;
            // 
            // CodingPane
            // 
            this.AutoScroll = true;
            this.AutoScrollMinSize = new System.Drawing.Size(350, 100);
            this.Controls.Add(this.tabControl);
            this.Controls.Add(this.pnlSpacer);
            this.Controls.Add(this.pnlDivider);
            this.Controls.Add(this.pnlDocType);
            this.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Name = "CodingPane";
            this.Size = new System.Drawing.Size(353, 715);
            this.Load += new System.EventHandler(this.OnLoad_CodingPane);
            this.Resize += new System.EventHandler(this.OnResize);
            this.pnlMain.ResumeLayout(false);
            this.tabControl.ResumeLayout(false);
            this.tabPageClassification.ResumeLayout(false);
            this.pnlButtons.ResumeLayout(false);
            this.tabPageRouting.ResumeLayout(false);
            this.pnlRoutingMain.ResumeLayout(false);
            this.pnlRoutingMain.PerformLayout();
            this.pnlRoutingControls.ResumeLayout(false);
            this.pnlRoutingControls.PerformLayout();
            this.pnlRouteGrid.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewRouteRecipients)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewRouteActions)).EndInit();
            this.pnlRouteStatus.ResumeLayout(false);
            this.pnlRouteStatus.PerformLayout();
            this.pnlRouteActionControls.ResumeLayout(false);
            this.pnlRouteActionControls.PerformLayout();
            this.pnlRouteComments.ResumeLayout(false);
            this.pnlRouteComments.PerformLayout();
            this.pnlRouteCommentsLbl.ResumeLayout(false);
            this.pnlRouteCommentsLbl.PerformLayout();
            this.pnlRouteWorkflowDates.ResumeLayout(false);
            this.pnlRouteWorkflowDates.PerformLayout();
            this.pnlRouteEditableDates.ResumeLayout(false);
            this.pnlRouteReadOnlyDates.ResumeLayout(false);
            this.pnlRouteReadOnlyDates.PerformLayout();
            this.pnlRoutingButtons.ResumeLayout(false);
            this.pnlDocType.ResumeLayout(false);
            this.ResumeLayout(false);
        }
		#endregion
	}
}
