namespace VelraZo.DMUIExtensions
{
  partial class DistributionDetailDialog
  {
    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components;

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
      this.components = new System.ComponentModel.Container();
      Syncfusion.Windows.Forms.Grid.GridBaseStyle gridBaseStyle1 = new Syncfusion.Windows.Forms.Grid.GridBaseStyle();
      Syncfusion.Windows.Forms.Grid.GridBaseStyle gridBaseStyle2 = new Syncfusion.Windows.Forms.Grid.GridBaseStyle();
      Syncfusion.Windows.Forms.Grid.GridBaseStyle gridBaseStyle3 = new Syncfusion.Windows.Forms.Grid.GridBaseStyle();
      Syncfusion.Windows.Forms.Grid.GridBaseStyle gridBaseStyle4 = new Syncfusion.Windows.Forms.Grid.GridBaseStyle();
      this.dataPanel = new System.Windows.Forms.Panel();
      this.DistDetails = new Syncfusion.Windows.Forms.Grid.GridDataBoundGrid();
      this.closeButton = new System.Windows.Forms.Button();
      this.taskSession = new Sage.AOF.TaskSession();
      this.agentControlExtender1 = new Sage.Windows.Forms.AOF.AgentControlExtender();
      this.pnlButtons = new System.Windows.Forms.Panel();
      this.controlInitializationAgent1 = new Sage.Windows.Forms.AOF.STO.ControlInitializationAgent();
      this.persistWindowStateComponent1 = new Sage.Windows.Forms.CompositeControls.PersistWindowStateComponent(this.components);
      this.selectionGridComponent = new Sage.Windows.Forms.CompositeControls.SelectionGridComponent(this.components);
      this.dataPanel.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.DistDetails)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.agentControlExtender1)).BeginInit();
      this.pnlButtons.SuspendLayout();
      this.SuspendLayout();
      // 
      // dataPanel
      // 
      this.agentControlExtender1.SetColumnName(this.dataPanel, null);
      this.dataPanel.Controls.Add(this.DistDetails);
      this.dataPanel.Dock = System.Windows.Forms.DockStyle.Fill;
      this.dataPanel.Location = new System.Drawing.Point(0, 0);
      this.agentControlExtender1.SetMappingName(this.dataPanel, null);
      this.dataPanel.Margin = new System.Windows.Forms.Padding(2);
      this.dataPanel.Name = "dataPanel";
      this.dataPanel.Padding = new System.Windows.Forms.Padding(0, 1, 0, 0);
      this.dataPanel.Size = new System.Drawing.Size(395, 169);
      this.agentControlExtender1.SetSourceTableName(this.dataPanel, null);
      this.dataPanel.TabIndex = 0;
      this.agentControlExtender1.SetTableName(this.dataPanel, null);
      // 
      // DistDetails
      // 
      this.DistDetails.AllowDragSelectedCols = true;
      this.DistDetails.AllowSelection = ((Syncfusion.Windows.Forms.Grid.GridSelectionFlags)((((Syncfusion.Windows.Forms.Grid.GridSelectionFlags.Column | Syncfusion.Windows.Forms.Grid.GridSelectionFlags.Table)
                  | Syncfusion.Windows.Forms.Grid.GridSelectionFlags.Multiple)
                  | Syncfusion.Windows.Forms.Grid.GridSelectionFlags.AlphaBlend)));
      gridBaseStyle1.Name = "Row Header";
      gridBaseStyle1.StyleInfo.BaseStyle = "Header";
      gridBaseStyle1.StyleInfo.CellType = "RowHeaderCell";
      gridBaseStyle1.StyleInfo.Enabled = true;
      gridBaseStyle1.StyleInfo.HorizontalAlignment = Syncfusion.Windows.Forms.Grid.GridHorizontalAlignment.Left;
      gridBaseStyle2.Name = "Column Header";
      gridBaseStyle2.StyleInfo.BaseStyle = "Header";
      gridBaseStyle2.StyleInfo.CellType = "ColumnHeaderCell";
      gridBaseStyle2.StyleInfo.Enabled = false;
      gridBaseStyle2.StyleInfo.Font.Bold = false;
      gridBaseStyle2.StyleInfo.HorizontalAlignment = Syncfusion.Windows.Forms.Grid.GridHorizontalAlignment.Left;
      gridBaseStyle3.Name = "Standard";
      gridBaseStyle3.StyleInfo.CheckBoxOptions.CheckedValue = "True";
      gridBaseStyle3.StyleInfo.CheckBoxOptions.UncheckedValue = "False";
      gridBaseStyle3.StyleInfo.Interior = new Syncfusion.Drawing.BrushInfo(System.Drawing.SystemColors.Window);
      gridBaseStyle4.Name = "Header";
      gridBaseStyle4.StyleInfo.Borders.Bottom = new Syncfusion.Windows.Forms.Grid.GridBorder(Syncfusion.Windows.Forms.Grid.GridBorderStyle.None);
      gridBaseStyle4.StyleInfo.Borders.Left = new Syncfusion.Windows.Forms.Grid.GridBorder(Syncfusion.Windows.Forms.Grid.GridBorderStyle.None);
      gridBaseStyle4.StyleInfo.Borders.Right = new Syncfusion.Windows.Forms.Grid.GridBorder(Syncfusion.Windows.Forms.Grid.GridBorderStyle.None);
      gridBaseStyle4.StyleInfo.Borders.Top = new Syncfusion.Windows.Forms.Grid.GridBorder(Syncfusion.Windows.Forms.Grid.GridBorderStyle.None);
      gridBaseStyle4.StyleInfo.CellType = "Header";
      gridBaseStyle4.StyleInfo.Font.Bold = true;
      gridBaseStyle4.StyleInfo.Interior = new Syncfusion.Drawing.BrushInfo(System.Drawing.SystemColors.Control);
      gridBaseStyle4.StyleInfo.VerticalAlignment = Syncfusion.Windows.Forms.Grid.GridVerticalAlignment.Middle;
      this.DistDetails.BaseStylesMap.AddRange(new Syncfusion.Windows.Forms.Grid.GridBaseStyle[] {
            gridBaseStyle1,
            gridBaseStyle2,
            gridBaseStyle3,
            gridBaseStyle4});
      this.DistDetails.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
      this.agentControlExtender1.SetColumnName(this.DistDetails, null);
      this.DistDetails.Dock = System.Windows.Forms.DockStyle.Fill;
      this.DistDetails.EnableAddNew = false;
      this.DistDetails.EnableEdit = false;
      this.DistDetails.EnableRemove = false;
      this.DistDetails.Location = new System.Drawing.Point(0, 1);
      this.agentControlExtender1.SetMappingName(this.DistDetails, null);
      this.DistDetails.Margin = new System.Windows.Forms.Padding(0);
      this.DistDetails.Name = "DistDetails";
      this.DistDetails.OptimizeInsertRemoveCells = true;
      this.DistDetails.ShowCurrentCellBorderBehavior = Syncfusion.Windows.Forms.Grid.GridShowCurrentCellBorder.GrayWhenLostFocus;
      this.DistDetails.Size = new System.Drawing.Size(395, 168);
      this.DistDetails.SmartSizeBox = false;
      this.DistDetails.SortBehavior = Syncfusion.Windows.Forms.Grid.GridSortBehavior.DoubleClick;
      this.agentControlExtender1.SetSourceTableName(this.DistDetails, null);
      this.DistDetails.TabIndex = 0;
      this.agentControlExtender1.SetTableName(this.DistDetails, null);
      this.DistDetails.Text = "Distribution Details";
      // 
      // closeButton
      // 
      this.closeButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.agentControlExtender1.SetColumnName(this.closeButton, null);
      this.closeButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.closeButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.closeButton.Location = new System.Drawing.Point(317, 7);
      this.agentControlExtender1.SetMappingName(this.closeButton, null);
      this.closeButton.Margin = new System.Windows.Forms.Padding(2);
      this.closeButton.Name = "closeButton";
      this.closeButton.Size = new System.Drawing.Size(75, 23);
      this.agentControlExtender1.SetSourceTableName(this.closeButton, null);
      this.closeButton.TabIndex = 1;
      this.agentControlExtender1.SetTableName(this.closeButton, null);
      this.closeButton.Text = "Close";
      this.closeButton.UseVisualStyleBackColor = true;
      // 
      // taskSession
      // 
      this.taskSession.Scope = Sage.AOF.WorkingSetScope.Local;
      // 
      // pnlButtons
      // 
      this.agentControlExtender1.SetColumnName(this.pnlButtons, null);
      this.pnlButtons.Controls.Add(this.closeButton);
      this.pnlButtons.Dock = System.Windows.Forms.DockStyle.Bottom;
      this.pnlButtons.Location = new System.Drawing.Point(0, 169);
      this.agentControlExtender1.SetMappingName(this.pnlButtons, null);
      this.pnlButtons.Name = "pnlButtons";
      this.pnlButtons.Size = new System.Drawing.Size(395, 36);
      this.agentControlExtender1.SetSourceTableName(this.pnlButtons, null);
      this.pnlButtons.TabIndex = 2;
      this.agentControlExtender1.SetTableName(this.pnlButtons, null);
      // 
      // controlInitializationAgent1
      // 
      this.controlInitializationAgent1.ControlContainer = "ControlContainer";
      this.controlInitializationAgent1.ControlExtender = "ControlExtender";
      this.controlInitializationAgent1.InstanceName = "ControlInitializationAgent";
      this.controlInitializationAgent1.MetaDataConnectionType = Sage.Windows.Forms.AOF.STO.ControlInitializationAgent.MetaDataSource.Database;
      // 
      // persistWindowStateComponent1
      // 
      this.persistWindowStateComponent1.Form = this;
      this.persistWindowStateComponent1.PersistenceEnabled = true;
      this.persistWindowStateComponent1.SettingsFolderName = "DMAPDistributionDetails";
      // 
      // selectionGridComponent
      // 
      this.selectionGridComponent.GridControl = this.DistDetails;
      this.selectionGridComponent.TaskSession = this.taskSession;
      this.selectionGridComponent.RequestedInformationForAgents += new System.EventHandler<Sage.Windows.Forms.CompositeControls.SelectionGridAgentInfoEventArgs>(this.OnRequestedInformationForAgents);
      // 
      // DistributionDetailDialog
      // 
      this.AcceptButton = this.closeButton;
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.CancelButton = this.closeButton;
      this.ClientSize = new System.Drawing.Size(395, 205);
      this.agentControlExtender1.SetColumnName(this, null);
      this.Controls.Add(this.dataPanel);
      this.Controls.Add(this.pnlButtons);
      this.agentControlExtender1.SetMappingName(this, null);
      this.Margin = new System.Windows.Forms.Padding(2);
      this.Name = "DistributionDetailDialog";
      this.agentControlExtender1.SetSourceTableName(this, null);
      this.agentControlExtender1.SetTableName(this, null);
      this.Text = "Distribution Details";
      this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.OnClosing);
      this.dataPanel.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this.DistDetails)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.agentControlExtender1)).EndInit();
      this.pnlButtons.ResumeLayout(false);
      this.ResumeLayout(false);

    }

    #endregion

    private System.Windows.Forms.Panel dataPanel;
    private System.Windows.Forms.Button closeButton;
    private Syncfusion.Windows.Forms.Grid.GridDataBoundGrid DistDetails;
    private Sage.AOF.TaskSession taskSession;
    private Sage.Windows.Forms.AOF.STO.ControlInitializationAgent controlInitializationAgent1;
    private Sage.Windows.Forms.AOF.AgentControlExtender agentControlExtender1;
    private Sage.Windows.Forms.CompositeControls.PersistWindowStateComponent persistWindowStateComponent1;
    private System.Windows.Forms.Panel pnlButtons;
    private Sage.Windows.Forms.CompositeControls.SelectionGridComponent selectionGridComponent;
  }
}
