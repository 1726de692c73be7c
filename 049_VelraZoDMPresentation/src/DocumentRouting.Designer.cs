namespace VelraZo.DMPresentation
{
    partial class DocumentRouting
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.Label alertLbl;       
        
        #region Component Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DocumentRouting));
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            this.alertLbl = new System.Windows.Forms.Label();
            this.alertDueTxtBx = new System.Windows.Forms.TextBox();
            this.SaveBtn = new System.Windows.Forms.Button();
            this.hdrPnl = new System.Windows.Forms.Panel();
            this.workflowCmbx = new Syncfusion.Windows.Forms.Tools.MultiColumnComboBox();
            this.inactiveChkBx = new System.Windows.Forms.CheckBox();
            this.lblDetails = new System.Windows.Forms.Label();
            this.hdrLbl = new System.Windows.Forms.Label();
            this.allowForward = new System.Windows.Forms.CheckBox();
            this.doctypeCmbLbl = new System.Windows.Forms.Label();
            this.docTypCmb = new System.Windows.Forms.ComboBox();
            this.wfTypeLbl = new System.Windows.Forms.Label();
            this.ParallelRdBtn = new System.Windows.Forms.RadioButton();
            this.SequentilaRdBtn = new System.Windows.Forms.RadioButton();
            this.ThreshLbl = new System.Windows.Forms.Label();
            this.ThreshCmb = new System.Windows.Forms.ComboBox();
            this.Copy_WF_BTN = new System.Windows.Forms.Button();
            this.delete_WFBTN = new System.Windows.Forms.Button();
            this.new_WFBTN = new System.Windows.Forms.Button();
            this.wfLbl = new System.Windows.Forms.Label();
            this.upBtn = new System.Windows.Forms.Button();
            this.downBtn = new System.Windows.Forms.Button();
            this.finalOwnerLbl = new System.Windows.Forms.Label();
            this.expDayTxtBx = new System.Windows.Forms.TextBox();
            this.finalOwnerCmbBx = new System.Windows.Forms.ComboBox();
            this.documentDueTxBx = new System.Windows.Forms.TextBox();
            this.dueDtLbl = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.recipGridView = new System.Windows.Forms.DataGridView();
            this.RecipientCol = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.ThresholdMinCol = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ThresholdMaxCol = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.AlternateOwnerCol = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.alternateFOLbl = new System.Windows.Forms.Label();
            this.alternateFOCmbBx = new System.Windows.Forms.ComboBox();
            this.DaysToAlertPriorExp = new System.Windows.Forms.Label();
            this.alertExpire = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.bottomPanel = new System.Windows.Forms.Panel();
            this.lblAdvancedCriteria = new System.Windows.Forms.LinkLabel();
            this.docExpire = new System.Windows.Forms.Label();
            this.buttonsPanel = new System.Windows.Forms.Panel();
            this.hdrPnl.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.workflowCmbx)).BeginInit();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.recipGridView)).BeginInit();
            this.bottomPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // alertLbl
            // 
            this.alertLbl.AutoSize = true;
            this.alertLbl.Location = new System.Drawing.Point(325, 44);
            this.alertLbl.Name = "alertLbl";
            this.alertLbl.Size = new System.Drawing.Size(77, 13);
            this.alertLbl.TabIndex = 7;
            this.alertLbl.Text = "Due date alert:";
            // 
            // alertDueTxtBx
            // 
            this.alertDueTxtBx.Location = new System.Drawing.Point(450, 41);
            this.alertDueTxtBx.MaxLength = 3;
            this.alertDueTxtBx.Name = "alertDueTxtBx";
            this.alertDueTxtBx.Size = new System.Drawing.Size(53, 20);
            this.alertDueTxtBx.TabIndex = 15;
            this.alertDueTxtBx.TextChanged += new System.EventHandler(this.dueAlertTxtBx_TextChanged);
            // 
            // SaveBtn
            // 
            this.SaveBtn.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.SaveBtn.Location = new System.Drawing.Point(483, 71);
            this.SaveBtn.Name = "SaveBtn";
            this.SaveBtn.Size = new System.Drawing.Size(72, 23);
            this.SaveBtn.TabIndex = 3;
            this.SaveBtn.Text = global::VelraZo.DMPresentation.Resources.DMResources.cmdSaveRoutingList;
            this.SaveBtn.UseVisualStyleBackColor = true;
            this.SaveBtn.Click += new System.EventHandler(this.OnSaveCicked);
            // 
            // hdrPnl
            // 
            this.hdrPnl.Controls.Add(this.workflowCmbx);
            this.hdrPnl.Controls.Add(this.inactiveChkBx);
            this.hdrPnl.Controls.Add(this.lblDetails);
            this.hdrPnl.Controls.Add(this.hdrLbl);
            this.hdrPnl.Controls.Add(this.SaveBtn);
            this.hdrPnl.Controls.Add(this.allowForward);
            this.hdrPnl.Controls.Add(this.doctypeCmbLbl);
            this.hdrPnl.Controls.Add(this.docTypCmb);
            this.hdrPnl.Controls.Add(this.wfTypeLbl);
            this.hdrPnl.Controls.Add(this.ParallelRdBtn);
            this.hdrPnl.Controls.Add(this.SequentilaRdBtn);
            this.hdrPnl.Controls.Add(this.ThreshLbl);
            this.hdrPnl.Controls.Add(this.ThreshCmb);
            this.hdrPnl.Controls.Add(this.Copy_WF_BTN);
            this.hdrPnl.Controls.Add(this.delete_WFBTN);
            this.hdrPnl.Controls.Add(this.new_WFBTN);
            this.hdrPnl.Controls.Add(this.wfLbl);
            this.hdrPnl.Dock = System.Windows.Forms.DockStyle.Top;
            this.hdrPnl.Location = new System.Drawing.Point(0, 0);
            this.hdrPnl.Name = "hdrPnl";
            this.hdrPnl.Size = new System.Drawing.Size(903, 157);
            this.hdrPnl.TabIndex = 15;
            // 
            // workflowCmbx
            // 
            this.workflowCmbx.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(234)))), ((int)(((byte)(242)))), ((int)(((byte)(251)))));
            this.workflowCmbx.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.workflowCmbx.IgnoreThemeBackground = true;
            this.workflowCmbx.Location = new System.Drawing.Point(101, 73);
            this.workflowCmbx.Name = "workflowCmbx";
            this.workflowCmbx.Size = new System.Drawing.Size(218, 21);
            this.workflowCmbx.SuppressDropDownEvent = false;
            this.workflowCmbx.TabIndex = 0;
            this.workflowCmbx.SelectionChangeCommitted += new System.EventHandler(this.OnworkflowcmbSelChangeCommitted);
            // 
            // inactiveChkBx
            // 
            this.inactiveChkBx.AutoSize = true;
            this.inactiveChkBx.Location = new System.Drawing.Point(465, 135);
            this.inactiveChkBx.Name = "inactiveChkBx";
            this.inactiveChkBx.Size = new System.Drawing.Size(64, 17);
            this.inactiveChkBx.TabIndex = 10;
            this.inactiveChkBx.Text = "Inactive";
            this.inactiveChkBx.UseVisualStyleBackColor = true;
            // 
            // lblDetails
            // 
            this.lblDetails.AutoSize = true;
            this.lblDetails.Location = new System.Drawing.Point(7, 42);
            this.lblDetails.Name = "lblDetails";
            this.lblDetails.Size = new System.Drawing.Size(241, 13);
            this.lblDetails.TabIndex = 27;
            this.lblDetails.Text = "Select an existing routing list or create a new one.";
            // 
            // hdrLbl
            // 
            this.hdrLbl.AutoSize = true;
            this.hdrLbl.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.hdrLbl.Location = new System.Drawing.Point(7, 10);
            this.hdrLbl.Name = "hdrLbl";
            this.hdrLbl.Size = new System.Drawing.Size(219, 17);
            this.hdrLbl.TabIndex = 26;
            this.hdrLbl.Text = "Document Routing List Setup";
            // 
            // allowForward
            // 
            this.allowForward.AutoSize = true;
            this.allowForward.Location = new System.Drawing.Point(273, 136);
            this.allowForward.Name = "allowForward";
            this.allowForward.Size = new System.Drawing.Size(149, 17);
            this.allowForward.TabIndex = 9;
            this.allowForward.Text = "Allow recipients to forward";
            this.allowForward.UseVisualStyleBackColor = true;
            this.allowForward.CheckedChanged += new System.EventHandler(this.OnAllowForwardCheckChanged);
            // 
            // doctypeCmbLbl
            // 
            this.doctypeCmbLbl.AutoSize = true;
            this.doctypeCmbLbl.Location = new System.Drawing.Point(16, 107);
            this.doctypeCmbLbl.Name = "doctypeCmbLbl";
            this.doctypeCmbLbl.Size = new System.Drawing.Size(82, 13);
            this.doctypeCmbLbl.TabIndex = 24;
            this.doctypeCmbLbl.Text = "Document type:";
            // 
            // docTypCmb
            // 
            this.docTypCmb.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.docTypCmb.FormattingEnabled = true;
            this.docTypCmb.Location = new System.Drawing.Point(101, 104);
            this.docTypCmb.Name = "docTypCmb";
            this.docTypCmb.Size = new System.Drawing.Size(173, 21);
            this.docTypCmb.Sorted = true;
            this.docTypCmb.TabIndex = 5;
            this.docTypCmb.SelectionChangeCommitted += new System.EventHandler(this.OnDocTypeSelChangeCommitted);
            this.docTypCmb.SelectedIndexChanged += new System.EventHandler(this.OnDocyTypeSelIdxChanged);
            // 
            // wfTypeLbl
            // 
            this.wfTypeLbl.AutoSize = true;
            this.wfTypeLbl.Location = new System.Drawing.Point(64, 137);
            this.wfTypeLbl.Name = "wfTypeLbl";
            this.wfTypeLbl.Size = new System.Drawing.Size(34, 13);
            this.wfTypeLbl.TabIndex = 22;
            this.wfTypeLbl.Text = "Type:";
            // 
            // ParallelRdBtn
            // 
            this.ParallelRdBtn.AutoSize = true;
            this.ParallelRdBtn.Location = new System.Drawing.Point(194, 135);
            this.ParallelRdBtn.Name = "ParallelRdBtn";
            this.ParallelRdBtn.Size = new System.Drawing.Size(59, 17);
            this.ParallelRdBtn.TabIndex = 8;
            this.ParallelRdBtn.Text = "Parallel";
            this.ParallelRdBtn.UseVisualStyleBackColor = true;
            this.ParallelRdBtn.CheckedChanged += new System.EventHandler(this.OnParallelCheckChanged);
            // 
            // SequentilaRdBtn
            // 
            this.SequentilaRdBtn.AutoSize = true;
            this.SequentilaRdBtn.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.SequentilaRdBtn.Checked = true;
            this.SequentilaRdBtn.Location = new System.Drawing.Point(113, 135);
            this.SequentilaRdBtn.Name = "SequentilaRdBtn";
            this.SequentilaRdBtn.Size = new System.Drawing.Size(75, 17);
            this.SequentilaRdBtn.TabIndex = 7;
            this.SequentilaRdBtn.TabStop = true;
            this.SequentilaRdBtn.Text = "Sequential";
            this.SequentilaRdBtn.UseVisualStyleBackColor = true;
            this.SequentilaRdBtn.CheckedChanged += new System.EventHandler(this.OnSequentialCheckChange);
            // 
            // ThreshLbl
            // 
            this.ThreshLbl.AutoSize = true;
            this.ThreshLbl.Location = new System.Drawing.Point(318, 107);
            this.ThreshLbl.Name = "ThreshLbl";
            this.ThreshLbl.Size = new System.Drawing.Size(57, 13);
            this.ThreshLbl.TabIndex = 20;
            this.ThreshLbl.Text = "Threshold:";
            // 
            // ThreshCmb
            // 
            this.ThreshCmb.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ThreshCmb.FormattingEnabled = true;
            this.ThreshCmb.Items.AddRange(new object[] {
            "None"});
            this.ThreshCmb.Location = new System.Drawing.Point(393, 104);
            this.ThreshCmb.Name = "ThreshCmb";
            this.ThreshCmb.Size = new System.Drawing.Size(173, 21);
            this.ThreshCmb.TabIndex = 6;
            this.ThreshCmb.SelectionChangeCommitted += new System.EventHandler(this.OnThresholdSelectionChangeCommited);
            // 
            // Copy_WF_BTN
            // 
            this.Copy_WF_BTN.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.Copy_WF_BTN.Location = new System.Drawing.Point(407, 71);
            this.Copy_WF_BTN.Name = "Copy_WF_BTN";
            this.Copy_WF_BTN.Size = new System.Drawing.Size(72, 23);
            this.Copy_WF_BTN.TabIndex = 2;
            this.Copy_WF_BTN.Text = global::VelraZo.DMPresentation.Resources.DMResources.cmdCopyRoutingList;
            this.Copy_WF_BTN.UseVisualStyleBackColor = true;
            this.Copy_WF_BTN.Click += new System.EventHandler(this.OnCopyWorkflowClick);
            // 
            // delete_WFBTN
            // 
            this.delete_WFBTN.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.delete_WFBTN.Location = new System.Drawing.Point(559, 71);
            this.delete_WFBTN.Name = "delete_WFBTN";
            this.delete_WFBTN.Size = new System.Drawing.Size(72, 23);
            this.delete_WFBTN.TabIndex = 4;
            this.delete_WFBTN.Text = global::VelraZo.DMPresentation.Resources.DMResources.cmdDeleteRoutingList;
            this.delete_WFBTN.UseVisualStyleBackColor = true;
            this.delete_WFBTN.Click += new System.EventHandler(this.OnDeleteWorkflowClick);
            // 
            // new_WFBTN
            // 
            this.new_WFBTN.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.new_WFBTN.Location = new System.Drawing.Point(329, 71);
            this.new_WFBTN.Name = "new_WFBTN";
            this.new_WFBTN.Size = new System.Drawing.Size(72, 23);
            this.new_WFBTN.TabIndex = 1;
            this.new_WFBTN.Text = global::VelraZo.DMPresentation.Resources.DMResources.cmdNewRoutingList;
            this.new_WFBTN.UseVisualStyleBackColor = true;
            this.new_WFBTN.Click += new System.EventHandler(this.OnNewWFClick);
            // 
            // wfLbl
            // 
            this.wfLbl.AutoSize = true;
            this.wfLbl.Location = new System.Drawing.Point(7, 75);
            this.wfLbl.Name = "wfLbl";
            this.wfLbl.Size = new System.Drawing.Size(91, 13);
            this.wfLbl.TabIndex = 1;
            this.wfLbl.Text = "Routing list name:";
            // 
            // upBtn
            // 
            this.upBtn.Image = ((System.Drawing.Image)(resources.GetObject("upBtn.Image")));
            this.upBtn.Location = new System.Drawing.Point(3, 209);
            this.upBtn.Name = "upBtn";
            this.upBtn.Size = new System.Drawing.Size(40, 29);
            this.upBtn.TabIndex = 18;
            this.upBtn.UseVisualStyleBackColor = true;
            this.upBtn.Click += new System.EventHandler(this.upBtn_Click);
            // 
            // downBtn
            // 
            this.downBtn.Image = ((System.Drawing.Image)(resources.GetObject("downBtn.Image")));
            this.downBtn.Location = new System.Drawing.Point(3, 254);
            this.downBtn.Name = "downBtn";
            this.downBtn.Size = new System.Drawing.Size(40, 28);
            this.downBtn.TabIndex = 19;
            this.downBtn.UseVisualStyleBackColor = true;
            this.downBtn.Click += new System.EventHandler(this.downBtn_Click);
            // 
            // finalOwnerLbl
            // 
            this.finalOwnerLbl.AutoSize = true;
            this.finalOwnerLbl.Location = new System.Drawing.Point(3, 12);
            this.finalOwnerLbl.Name = "finalOwnerLbl";
            this.finalOwnerLbl.Size = new System.Drawing.Size(64, 13);
            this.finalOwnerLbl.TabIndex = 20;
            this.finalOwnerLbl.Text = "Final owner:";
            // 
            // expDayTxtBx
            // 
            this.expDayTxtBx.Location = new System.Drawing.Point(125, 72);
            this.expDayTxtBx.MaxLength = 3;
            this.expDayTxtBx.Name = "expDayTxtBx";
            this.expDayTxtBx.Size = new System.Drawing.Size(53, 20);
            this.expDayTxtBx.TabIndex = 16;
            this.expDayTxtBx.TextChanged += new System.EventHandler(this.OnExpireDaysTxtChanged);
            // 
            // finalOwnerCmbBx
            // 
            this.finalOwnerCmbBx.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.finalOwnerCmbBx.FormattingEnabled = true;
            this.finalOwnerCmbBx.Location = new System.Drawing.Point(125, 9);
            this.finalOwnerCmbBx.Name = "finalOwnerCmbBx";
            this.finalOwnerCmbBx.Size = new System.Drawing.Size(173, 21);
            this.finalOwnerCmbBx.TabIndex = 12;
            this.finalOwnerCmbBx.SelectedIndexChanged += new System.EventHandler(this.OnFinalOwnerSelIdxChanged);
            // 
            // documentDueTxBx
            // 
            this.documentDueTxBx.Location = new System.Drawing.Point(125, 41);
            this.documentDueTxBx.MaxLength = 3;
            this.documentDueTxBx.Name = "documentDueTxBx";
            this.documentDueTxBx.Size = new System.Drawing.Size(53, 20);
            this.documentDueTxBx.TabIndex = 14;
            this.documentDueTxBx.TextChanged += new System.EventHandler(this.OnDocumentDueTxtChanged);
            // 
            // dueDtLbl
            // 
            this.dueDtLbl.AutoSize = true;
            this.dueDtLbl.Location = new System.Drawing.Point(3, 44);
            this.dueDtLbl.Name = "dueDtLbl";
            this.dueDtLbl.Size = new System.Drawing.Size(91, 13);
            this.dueDtLbl.TabIndex = 26;
            this.dueDtLbl.Text = "Document due in:";
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.recipGridView);
            this.panel1.Location = new System.Drawing.Point(54, 163);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(512, 165);
            this.panel1.TabIndex = 28;
            // 
            // recipGridView
            // 
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.recipGridView.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            this.recipGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.recipGridView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.RecipientCol,
            this.ThresholdMinCol,
            this.ThresholdMaxCol,
            this.AlternateOwnerCol});
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.recipGridView.DefaultCellStyle = dataGridViewCellStyle2;
            this.recipGridView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.recipGridView.Location = new System.Drawing.Point(0, 0);
            this.recipGridView.MultiSelect = false;
            this.recipGridView.Name = "recipGridView";
            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle3.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle3.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle3.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle3.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle3.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.recipGridView.RowHeadersDefaultCellStyle = dataGridViewCellStyle3;
            this.recipGridView.Size = new System.Drawing.Size(512, 165);
            this.recipGridView.TabIndex = 11;
            // 
            // RecipientCol
            // 
            this.RecipientCol.HeaderText = "Recipient";
            this.RecipientCol.Name = "RecipientCol";
            // 
            // ThresholdMinCol
            // 
            this.ThresholdMinCol.HeaderText = "Threshold Min";
            this.ThresholdMinCol.MaxInputLength = 9;
            this.ThresholdMinCol.Name = "ThresholdMinCol";
            // 
            // ThresholdMaxCol
            // 
            this.ThresholdMaxCol.HeaderText = "Threshold Max";
            this.ThresholdMaxCol.MaxInputLength = 9;
            this.ThresholdMaxCol.Name = "ThresholdMaxCol";
            this.ThresholdMaxCol.Width = 120;
            // 
            // AlternateOwnerCol
            // 
            this.AlternateOwnerCol.HeaderText = "Alternate Recipient";
            this.AlternateOwnerCol.Name = "AlternateOwnerCol";
            this.AlternateOwnerCol.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.AlternateOwnerCol.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            this.AlternateOwnerCol.Width = 130;
            // 
            // alternateFOLbl
            // 
            this.alternateFOLbl.AutoSize = true;
            this.alternateFOLbl.Location = new System.Drawing.Point(325, 12);
            this.alternateFOLbl.Name = "alternateFOLbl";
            this.alternateFOLbl.Size = new System.Drawing.Size(106, 13);
            this.alternateFOLbl.TabIndex = 29;
            this.alternateFOLbl.Text = "Alternate final owner:";
            // 
            // alternateFOCmbBx
            // 
            this.alternateFOCmbBx.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.alternateFOCmbBx.FormattingEnabled = true;
            this.alternateFOCmbBx.Location = new System.Drawing.Point(450, 9);
            this.alternateFOCmbBx.Name = "alternateFOCmbBx";
            this.alternateFOCmbBx.Size = new System.Drawing.Size(173, 21);
            this.alternateFOCmbBx.TabIndex = 13;
            this.alternateFOCmbBx.SelectedIndexChanged += new System.EventHandler(this.OnAltOwnerSelIdxChanged);
            // 
            // DaysToAlertPriorExp
            // 
            this.DaysToAlertPriorExp.AutoSize = true;
            this.DaysToAlertPriorExp.Location = new System.Drawing.Point(325, 75);
            this.DaysToAlertPriorExp.Name = "DaysToAlertPriorExp";
            this.DaysToAlertPriorExp.Size = new System.Drawing.Size(103, 13);
            this.DaysToAlertPriorExp.TabIndex = 31;
            this.DaysToAlertPriorExp.Text = "Expiration date alert:";
            // 
            // alertExpire
            // 
            this.alertExpire.Location = new System.Drawing.Point(450, 72);
            this.alertExpire.MaxLength = 3;
            this.alertExpire.Name = "alertExpire";
            this.alertExpire.Size = new System.Drawing.Size(53, 20);
            this.alertExpire.TabIndex = 17;
            this.alertExpire.TextChanged += new System.EventHandler(this.OnAlertExpireTxtChanged);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(184, 46);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(29, 13);
            this.label1.TabIndex = 33;
            this.label1.Text = "days";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(184, 75);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(29, 13);
            this.label2.TabIndex = 34;
            this.label2.Text = "days";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(506, 46);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(29, 13);
            this.label3.TabIndex = 35;
            this.label3.Text = "days";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(506, 75);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(29, 13);
            this.label4.TabIndex = 36;
            this.label4.Text = "days";
            // 
            // bottomPanel
            // 
            this.bottomPanel.Controls.Add(this.lblAdvancedCriteria);
            this.bottomPanel.Controls.Add(this.docExpire);
            this.bottomPanel.Controls.Add(this.finalOwnerLbl);
            this.bottomPanel.Controls.Add(this.label4);
            this.bottomPanel.Controls.Add(this.alertLbl);
            this.bottomPanel.Controls.Add(this.label3);
            this.bottomPanel.Controls.Add(this.alertDueTxtBx);
            this.bottomPanel.Controls.Add(this.label2);
            this.bottomPanel.Controls.Add(this.label1);
            this.bottomPanel.Controls.Add(this.expDayTxtBx);
            this.bottomPanel.Controls.Add(this.alertExpire);
            this.bottomPanel.Controls.Add(this.finalOwnerCmbBx);
            this.bottomPanel.Controls.Add(this.DaysToAlertPriorExp);
            this.bottomPanel.Controls.Add(this.documentDueTxBx);
            this.bottomPanel.Controls.Add(this.alternateFOCmbBx);
            this.bottomPanel.Controls.Add(this.dueDtLbl);
            this.bottomPanel.Controls.Add(this.alternateFOLbl);
            this.bottomPanel.Location = new System.Drawing.Point(10, 330);
            this.bottomPanel.Name = "bottomPanel";
            this.bottomPanel.Size = new System.Drawing.Size(890, 133);
            this.bottomPanel.TabIndex = 37;
            // 
            // lblAdvancedCriteria
            // 
            this.lblAdvancedCriteria.AutoSize = true;
            this.lblAdvancedCriteria.LinkArea = new System.Windows.Forms.LinkArea(6, 17);
            this.lblAdvancedCriteria.Location = new System.Drawing.Point(3, 105);
            this.lblAdvancedCriteria.Name = "lblAdvancedCriteria";
            this.lblAdvancedCriteria.Size = new System.Drawing.Size(411, 17);
            this.lblAdvancedCriteria.TabIndex = 40;
            this.lblAdvancedCriteria.TabStop = true;
            this.lblAdvancedCriteria.Text = "Click advanced criteria  to set additional filtering criteria to be used during r" +
                "outing.";
            this.lblAdvancedCriteria.UseCompatibleTextRendering = true;
            this.lblAdvancedCriteria.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lblAdvancedCriteria_LinkClicked);
            // 
            // docExpire
            // 
            this.docExpire.AutoSize = true;
            this.docExpire.Location = new System.Drawing.Point(3, 75);
            this.docExpire.Name = "docExpire";
            this.docExpire.Size = new System.Drawing.Size(106, 13);
            this.docExpire.TabIndex = 39;
            this.docExpire.Text = "Document expires in:";
            // 
            // buttonsPanel
            // 
            this.buttonsPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.buttonsPanel.Location = new System.Drawing.Point(0, 483);
            this.buttonsPanel.Name = "buttonsPanel";
            this.buttonsPanel.Size = new System.Drawing.Size(903, 43);
            this.buttonsPanel.TabIndex = 38;
            // 
            // DocumentRouting
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.buttonsPanel);
            this.Controls.Add(this.bottomPanel);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.downBtn);
            this.Controls.Add(this.upBtn);
            this.Controls.Add(this.hdrPnl);
            this.Name = "DocumentRouting";
            this.Size = new System.Drawing.Size(903, 526);
            this.Load += new System.EventHandler(this.OnLoad);
            this.hdrPnl.ResumeLayout(false);
            this.hdrPnl.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.workflowCmbx)).EndInit();
            this.panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.recipGridView)).EndInit();
            this.bottomPanel.ResumeLayout(false);
            this.bottomPanel.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion

        private System.Windows.Forms.TextBox alertDueTxtBx;
        private System.Windows.Forms.Button SaveBtn;
        private System.Windows.Forms.Panel hdrPnl;
        private System.Windows.Forms.Label wfLbl;
        private System.Windows.Forms.Button Copy_WF_BTN;
        private System.Windows.Forms.Button delete_WFBTN;
        private System.Windows.Forms.Button new_WFBTN;
        private System.Windows.Forms.Button upBtn;
        private System.Windows.Forms.Button downBtn;        
        private System.Windows.Forms.Label doctypeCmbLbl;
        private System.Windows.Forms.ComboBox docTypCmb;        
        private System.Windows.Forms.Label wfTypeLbl;        
        private System.Windows.Forms.RadioButton ParallelRdBtn;
        private System.Windows.Forms.RadioButton SequentilaRdBtn;
        private System.Windows.Forms.Label ThreshLbl;
        private System.Windows.Forms.ComboBox ThreshCmb;
        private System.Windows.Forms.Label finalOwnerLbl;
        private System.Windows.Forms.TextBox expDayTxtBx;
        private System.Windows.Forms.ComboBox finalOwnerCmbBx;        
        private System.Windows.Forms.TextBox documentDueTxBx;
        private System.Windows.Forms.Label dueDtLbl;        
        private System.Windows.Forms.CheckBox allowForward;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Label alternateFOLbl;
        private System.Windows.Forms.ComboBox alternateFOCmbBx;
        private System.Windows.Forms.Label DaysToAlertPriorExp;
        private System.Windows.Forms.TextBox alertExpire;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Panel bottomPanel;
        private System.Windows.Forms.Label lblDetails;
        private System.Windows.Forms.Label hdrLbl;
        private System.Windows.Forms.Panel buttonsPanel;
        private System.Windows.Forms.DataGridView recipGridView;
        private System.Windows.Forms.CheckBox inactiveChkBx;
        private Syncfusion.Windows.Forms.Tools.MultiColumnComboBox workflowCmbx;
        private System.Windows.Forms.Label docExpire;
        private System.Windows.Forms.DataGridViewComboBoxColumn RecipientCol;
        private System.Windows.Forms.DataGridViewTextBoxColumn ThresholdMinCol;
        private System.Windows.Forms.DataGridViewTextBoxColumn ThresholdMaxCol;
        private System.Windows.Forms.DataGridViewComboBoxColumn AlternateOwnerCol;
        private System.Windows.Forms.LinkLabel lblAdvancedCriteria;
    }
}
