/*
 * Shows document routing on the coding pane: grids of recipients and past actions, labels for
 * workflow, status and final owner, and the due and expiry dates, which are editable or read-only
 * depending on mode and permissions. The RoutingSettingData property lazily loads the workflow
 * chosen in cboRouteWorkflow into _routingSettingData, and the recipient grid, date prefill,
 * final-owner label and workflow type read from it. Grid columns must be created by the Initialize
 * methods before rows are filled, because the fill code addresses cells by column name. Operator
 * names for combo columns come from a DataTable built once and cached in _operatorDataTable.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using cytenor;
using RulesBasedRoutingSupport;
using VelraZo.DMItemLists;
using VelraZo.DMItems;
using VelraZo.DMPresentation.Utils;
using Interop.Sage.Business.STO.RulesBasedRouting;
using Interop.tsMiddleLayerBusiness;

namespace VelraZo.DMPresentation
{
  public partial class CodingPane : System.Windows.Forms.UserControl
  {
    /// <summary>
    /// Fills the action grid by hand, one row per entry in tracking.Actions, instead of binding a
    /// DataSource. Clearing first keeps repeated calls from duplicating rows. Cells are addressed
    /// by the names given in InitializeActionGrid, so that method must have run. tracking must not
    /// be null here.
    /// </summary>
    private void ResetDataGridViewRoutActionsDataSource(RoutingTracking tracking)
    {
      dataGridViewRouteActions.Rows.Clear();

      foreach (RoutingTrackingActions rta_in in tracking.Actions)
      {
        // The current operator description is preferred; if the lookup returns null or empty, the
        // name stored on the action is shown instead.
        string operatorName = GetUserDescriptionFromId(rta_in.ActorId);
        if (string.IsNullOrEmpty(operatorName))
          operatorName = rta_in.ActorName;

        int rowIndex = dataGridViewRouteActions.Rows.Add();
        dataGridViewRouteActions.Rows[rowIndex].Cells["ActionId"].Value =
          rta_in.RoutingTrackingActionsId.ToString();
        dataGridViewRouteActions.Rows[rowIndex].Cells["RoutingTrackingId"].Value =
          rta_in.RoutingTrackingId.ToString();
        dataGridViewRouteActions.Rows[rowIndex].Cells["Operator"].Value =
          operatorName;
        dataGridViewRouteActions.Rows[rowIndex].Cells["OperatorId"].Value =
          rta_in.ActorId.ToString();
        // DateTime.MinValue stands for a time that was never set, so the cell is left empty rather
        // than showing that date.
        if (!rta_in.ReceivedOn.Equals(DateTime.MinValue))
        {
          dataGridViewRouteActions.Rows[rowIndex].Cells["TimeOfRouting"].Value =
            string.Format("{0} {1}", rta_in.ReceivedOn.ToShortDateString(), rta_in.ReceivedOn.ToShortTimeString());
        }
        dataGridViewRouteActions.Rows[rowIndex].Cells["Action"].Value =
          rta_in.ActionTaken;
        if (!rta_in.ActionTakenOn.Equals(DateTime.MinValue))
        {
          dataGridViewRouteActions.Rows[rowIndex].Cells["TimeOfAction"].Value =
            string.Format("{0} {1}", rta_in.ActionTakenOn.ToShortDateString(), rta_in.ActionTakenOn.ToShortTimeString());
        }
        // Comments go through StripNewLinesFromString before being placed in the cell.
        dataGridViewRouteActions.Rows[rowIndex].Cells["Comments"].Value =
          StripNewLinesFromString(rta_in.Comments);
      }
    }

    /// <summary>
    /// With a tracking record both labels come from it. Without one, the name is blank and the type
    /// is read from RoutingSettingData.Sequential, which may load the setting selected in the combo
    /// and must not be null in that branch.
    /// </summary>
    private void ResetWorkflowInfo(RoutingTracking tracking)
    {
      if (tracking != null)
      {
        lblRouteWorkflowValue.Text = tracking.RoutingSettingName;
        // For example, a WorkflowType of "Parallel" shows as "Parallel routing".
        lblRouteWorkflowType.Text = string.Format("{0} routing", tracking.WorkflowType);
      }
      else
      {
        lblRouteWorkflowValue.Text = string.Empty;
        if (RoutingSettingData.Sequential)
          lblRouteWorkflowType.Text = "Sequential routing";
        else
          lblRouteWorkflowType.Text = "Parallel routing";
      }
    }

    /// <summary>
    /// Date pickers and their paired time pickers all get the same instant; CacheRoutingDateData
    /// later joins each pair back together with CombineDateAndTime.
    /// </summary>
    private void SetRouteDatesToNow()
    {
      DateTime now = DateTime.Now;
      dateTimePickerRouteDue.Value = now;
      dateTimePickerRouteDueAlert.Value = now;
      dateTimePickerRouteExpires.Value = now;
      dateTimePickerRouteExpiresAlert.Value = now;
      dateTimePickerRouteDueTime.Value = now;
      dateTimePickerRouteDueAlertTime.Value = now;
      dateTimePickerRouteExpiresAlertTime.Value = now;
      dateTimePickerRouteExpiresTime.Value = now;
    }

    /// <summary>
    /// Picks one of three layouts. Respond mode, or DisplayActions while the workflow is
    /// InProgress, gives editable dates loaded from tracking, but only for users with override
    /// permission; everyone else falls through. Route mode gives editable dates set to now. Every
    /// other case gives read-only labels. tracking is touched neither in Route mode nor in the
    /// Respond check, so it may be null only in Route mode.
    /// </summary>
    private void ResetRouteDates(RoutingMode mode, RoutingTracking tracking)
    {
      if (RoutingMode.Respond == mode || (RoutingMode.DisplayActions == mode && tracking.WorkflowStatus.Equals(RoutingTrackingConstants.WorkflowStatus.InProgress)))
      {
        if (DoesUserHaveRoutingOverridePermissions())
        {
          pnlRouteReadOnlyDates.Hide();
          pnlRouteEditableDates.Show();

          dateTimePickerRouteDue.Value = tracking.DueOn;
          dateTimePickerRouteDueTime.Value = tracking.DueOn;
          // An alert time later than MinValue means an alert exists: the picker shows it and is
          // checked. Otherwise the picker shows now and stays unchecked, so Checked carries
          // whether the alert is on.
          if (tracking.DueAlertOn > DateTime.MinValue)
          {
            dateTimePickerRouteDueAlert.Value = tracking.DueAlertOn;
            dateTimePickerRouteDueAlertTime.Value = tracking.DueAlertOn;
            dateTimePickerRouteDueAlert.Checked = true;
          }
          else
          {
            dateTimePickerRouteDueAlert.Value = DateTime.Now;
            dateTimePickerRouteDueAlertTime.Value = DateTime.Now;
            dateTimePickerRouteDueAlert.Checked = false;
          }

          dateTimePickerRouteExpires.Value = tracking.ExpiresOn;
          dateTimePickerRouteExpiresTime.Value = tracking.ExpiresOn;
          if (tracking.ExpiresAlertOn > DateTime.MinValue)
          {
            dateTimePickerRouteExpiresAlert.Value = tracking.ExpiresAlertOn;
            dateTimePickerRouteExpiresAlertTime.Value = tracking.ExpiresAlertOn;
            dateTimePickerRouteExpiresAlert.Checked = true;
          }
          else
          {
            dateTimePickerRouteExpiresAlert.Value = DateTime.Now;
            dateTimePickerRouteExpiresAlertTime.Value = DateTime.Now;
            dateTimePickerRouteExpiresAlert.Checked = false;
          }
          // Records the values just loaded into the pickers in a new _routingDateData. This
          // happens only on the editable-from-tracking path; Route mode and the read-only path
          // leave the field untouched.
          CacheRoutingDateData();
          return;
        }
      }

      if (mode == RoutingMode.Route)
      {
        pnlRouteReadOnlyDates.Hide();
        pnlRouteEditableDates.Show();
        SetRouteDatesToNow();
        return;
      }

      // Read-only layout. Due and expiry are always formatted as "{date} at {time}". The two alert
      // labels are blanked when their time is MinValue.
      pnlRouteReadOnlyDates.Show();
      pnlRouteEditableDates.Hide();
      lblRouteDueValue.Text = string.Format("{0} at {1}", tracking.DueOn.ToShortDateString(), tracking.DueOn.ToShortTimeString());
      if (!tracking.ExpiresAlertOn.Equals(DateTime.MinValue))
        lblRouteExpiresAlertValue.Text = string.Format("{0} at {1}", tracking.ExpiresAlertOn.ToShortDateString(), tracking.ExpiresAlertOn.ToShortTimeString());
      else
        lblRouteExpiresAlertValue.Text = string.Empty;
      if (!tracking.DueAlertOn.Equals(DateTime.MinValue))
        lblRoueDueAlertValue.Text = string.Format("{0} at {1}", tracking.DueAlertOn.ToShortDateString(), tracking.DueAlertOn.ToShortTimeString());
      else
        lblRoueDueAlertValue.Text = string.Empty;
      lblRouteExpiresValue.Text = string.Format("{0} at {1}", tracking.ExpiresOn.ToShortDateString(), tracking.ExpiresOn.ToShortTimeString());
    }

    /// <summary>
    /// Builds a fresh snapshot from the editable pickers. Each timestamp joins a date picker with
    /// its time picker through CombineDateAndTime. The enabled flags come from the alert pickers'
    /// Checked state.
    /// </summary>
    private void CacheRoutingDateData()
    {
      _routingDateData = new RoutingDateOverrideData();
      _routingDateData.DueAlertEnabled = dateTimePickerRouteDueAlert.Checked;
      _routingDateData.DueAlertOn = CombineDateAndTime(dateTimePickerRouteDueAlert.Value, dateTimePickerRouteDueAlertTime.Value);
      _routingDateData.DueOn = CombineDateAndTime(dateTimePickerRouteDue.Value, dateTimePickerRouteDueTime.Value);
      _routingDateData.ExpireAlertEnabled = dateTimePickerRouteExpiresAlert.Checked;
      _routingDateData.ExpresAlertOn = CombineDateAndTime(dateTimePickerRouteExpiresAlert.Value, dateTimePickerRouteExpiresAlertTime.Value);
      _routingDateData.ExpiresOn = CombineDateAndTime(dateTimePickerRouteExpires.Value, dateTimePickerRouteExpiresTime.Value);
    }

    /// <summary>
    /// Shows the tracking record's workflow and document status, or blanks both when there is no
    /// record.
    /// </summary>
    private void ResetStatusValues(RoutingTracking tracking)
    {
      if (tracking != null)
      {
        lblRouteWorkflowStatusValue.Text = tracking.WorkflowStatus;
        lblRouteDocumentStatusValue.Text = tracking.DocumentStatus;
      }
      else
      {
        lblRouteWorkflowStatusValue.Text = string.Empty;
        lblRouteDocumentStatusValue.Text = string.Empty;
      }
    }

    /// <summary>
    /// Delegates to CommonUIFunctions with this pane's _docManager. Callers in this file treat a
    /// null or empty result as not found and fall back to a stored name.
    /// </summary>
    private string GetUserDescriptionFromId(Guid userId)
    {
      return VelraZo.DMPresentation.Utils.CommonUIFunctions.GetUserDescriptionFromId(userId, _docManager);
    }

    /// <summary>
    /// Route mode takes the owner from the selected setting, and RoutingSettingData must be
    /// non-null then. A Guid.Empty owner means the setting names none, so the current user's full
    /// name is shown. Other modes read the owner from tracking, which must be non-null, falling
    /// back to the stored FinalOwnerName when the lookup is empty.
    /// </summary>
    private void ResetFinalOwnerValue(RoutingMode mode, RoutingTracking tracking)
    {
      if (mode == RoutingMode.Route)
      {
        Guid finalOwner = RoutingSettingData.FinalOwnerId;
        if (Guid.Empty != finalOwner)
          lblRouteFinalOwnerValue.Text = GetUserDescriptionFromId(finalOwner);
        else
          //use the currently logged in user.
          lblRouteFinalOwnerValue.Text = _docManager.Settings.OperatorList.CurrentUser.SageSecurityFullName;
      }
      else
      {
        string finalOwner = GetUserDescriptionFromId(tracking.FinalOwnerId);
        if (string.IsNullOrEmpty(finalOwner))
          finalOwner = tracking.FinalOwnerName;
        lblRouteFinalOwnerValue.Text = finalOwner;
      }
    }

    /// <summary>
    /// Defines the recipient grid columns explicitly, since AutoGenerateColumns is off. The two
    /// combo columns map stored Guid values to operator names through the shared operator table.
    /// DisplayStyle Nothing and ReadOnly make them display-only. The threshold columns have no
    /// DataPropertyName and are filled by the RowsAdded handler. Columns and handlers are added on
    /// every call, so this should run once. It also reads this.Parent.BackColor, so the control
    /// must already have a parent.
    /// </summary>
    private void InitializeRecipientGrid()
    {
      dataGridViewRouteRecipients.AutoGenerateColumns = false;

      DataGridViewComboBoxColumn comboBoxColumnRecipient = new DataGridViewComboBoxColumn();
      comboBoxColumnRecipient.DataPropertyName = "RecipientId";
      // A recipient or alternate id missing from this table raises DataError. The table's
      // Guid.Empty row lets recipients without an alternate show blank instead.
      comboBoxColumnRecipient.DataSource = GetOperatorDataSource();
      comboBoxColumnRecipient.ValueMember = "OperatorId";
      comboBoxColumnRecipient.DisplayMember = "Name";
      comboBoxColumnRecipient.DisplayStyle = DataGridViewComboBoxDisplayStyle.Nothing;
      comboBoxColumnRecipient.HeaderText = "Recipient";
      comboBoxColumnRecipient.ReadOnly = true;

      dataGridViewRouteRecipients.Columns.Add(comboBoxColumnRecipient);

      DataGridViewComboBoxColumn comboBoxColumnAlt = new DataGridViewComboBoxColumn();
      comboBoxColumnAlt.Name = "AlternateOwnerId";
      comboBoxColumnAlt.DataSource = GetOperatorDataSource();
      comboBoxColumnAlt.ValueMember = "OperatorId";
      comboBoxColumnAlt.DisplayMember = "Name";
      comboBoxColumnAlt.DisplayStyle = DataGridViewComboBoxDisplayStyle.Nothing;
      comboBoxColumnAlt.DataPropertyName = "AlternateOwnerId";
      comboBoxColumnAlt.HeaderText = "Alternate";
      comboBoxColumnAlt.ReadOnly = true;

      dataGridViewRouteRecipients.Columns.Add(comboBoxColumnAlt);

      DataGridViewCheckBoxColumn checkBoxForUseAlt = new DataGridViewCheckBoxColumn();
      checkBoxForUseAlt.Name = "UseAlternate";
      checkBoxForUseAlt.DataPropertyName = "UseAlternate";
      checkBoxForUseAlt.HeaderText = "Send To Alternate";

      dataGridViewRouteRecipients.Columns.Add(checkBoxForUseAlt);

      // Threshold cells are plain text so that an unused limit can be shown as an empty string
      // rather than zero.
      DataGridViewTextBoxColumn thresholdMinTextBox = new DataGridViewTextBoxColumn();
      thresholdMinTextBox.Name = "ThresholdMin";
      thresholdMinTextBox.HeaderText = "Threshold Min";
      thresholdMinTextBox.ReadOnly = true;
      
      dataGridViewRouteRecipients.Columns.Add(thresholdMinTextBox);
      
      DataGridViewTextBoxColumn thresholdMaxTextBox = new DataGridViewTextBoxColumn();
      thresholdMaxTextBox.Name = "ThresholdMax";
      thresholdMaxTextBox.HeaderText = "Threshold Max";
      thresholdMaxTextBox.ReadOnly = true;

      dataGridViewRouteRecipients.Columns.Add(thresholdMaxTextBox);
      dataGridViewRouteRecipients.DataError += new DataGridViewDataErrorEventHandler(dataGridViewRouteRecipients_DataError);
      dataGridViewRouteRecipients.RowHeadersVisible = false;
      dataGridViewRouteRecipients.BackgroundColor = this.Parent.BackColor;
      dataGridViewRouteRecipients.DataBindingComplete += new DataGridViewBindingCompleteEventHandler(dataGridViewRouteRecipients_DataBindingComplete);
      dataGridViewRouteRecipients.RowsAdded += new DataGridViewRowsAddedEventHandler(dataGridViewRouteRecipients_RowsAdded);
    }

    /// <summary>
    /// Maps each newly added grid row to the element with the same index in
    /// RoutingSettingData.Recipients, which holds when the grid is bound to that array by
    /// ResetRecipientDataSource. For example, RowIndex 2 with RowCount 3 reads recipients 2, 3 and
    /// 4. A limit whose Use flag is false is shown blank.
    /// </summary>
    void dataGridViewRouteRecipients_RowsAdded(object sender, DataGridViewRowsAddedEventArgs e)
    {
      try
      {
        for (int i = 0; i < e.RowCount; i++)
        {
          DataGridViewRow row = dataGridViewRouteRecipients.Rows[e.RowIndex + i];
          if (RoutingSettingData.Recipients[e.RowIndex + i].UseThresholdMax)
          {
            row.Cells["ThresholdMax"].Value = RoutingSettingData.Recipients[e.RowIndex + i].ThresholdMax.ToString();
          }
          else
          {
            row.Cells["ThresholdMax"].Value = string.Empty;
          }
          if (RoutingSettingData.Recipients[e.RowIndex + i].UseThresholdMin)
          {
            row.Cells["ThresholdMin"].Value = RoutingSettingData.Recipients[e.RowIndex + i].ThresholdMin.ToString();
          }
          else
          {
            row.Cells["ThresholdMin"].Value = string.Empty;
          }
        }
      }
      catch (Exception ex)
      {
        // Any exception, such as an index past the end of Recipients, is logged and swallowed so
        // it does not escape the grid event.
        Sage.Diagnostics.EventLogger.LogException(ex);
      }
    }

    /// <summary>
    /// Defines the action grid columns. All are read-only, and the id columns are hidden but kept
    /// so each row still carries its ids. ResetDataGridViewRoutActionsDataSource fills cells by
    /// these Name values, so renaming a column here breaks that method. Like the recipient grid,
    /// this needs a parent for BackColor and should run once.
    /// </summary>
    private void InitializeActionGrid()
    {
      dataGridViewRouteActions.AutoGenerateColumns = false;

      DataGridViewTextBoxColumn actionIdTextBox = new DataGridViewTextBoxColumn();
      actionIdTextBox.DataPropertyName = "ActionId";
      actionIdTextBox.Name = "ActionId";
      actionIdTextBox.HeaderText = "ActionId";
      actionIdTextBox.ReadOnly = true;
      actionIdTextBox.Visible = false;

      dataGridViewRouteActions.Columns.Add(actionIdTextBox);

      DataGridViewTextBoxColumn routeIdTextBox = new DataGridViewTextBoxColumn();
      routeIdTextBox.DataPropertyName = "RoutingTrackingId";
      routeIdTextBox.Name = "RoutingTrackingId";
      routeIdTextBox.HeaderText = "RoutingTrackingId";
      routeIdTextBox.ReadOnly = true;
      routeIdTextBox.Visible = false;

      dataGridViewRouteActions.Columns.Add(routeIdTextBox);

      DataGridViewTextBoxColumn operatorNameTextBox = new DataGridViewTextBoxColumn();
      operatorNameTextBox.DataPropertyName = "Operator";
      operatorNameTextBox.Name = "Operator";
      operatorNameTextBox.HeaderText = "Operator";
      operatorNameTextBox.ReadOnly = true;
      operatorNameTextBox.Width = 100;

      dataGridViewRouteActions.Columns.Add(operatorNameTextBox);

      DataGridViewTextBoxColumn operatorIdTextBox = new DataGridViewTextBoxColumn();
      operatorIdTextBox.DataPropertyName = "OperatorId";
      operatorIdTextBox.Name = "OperatorId";
      operatorIdTextBox.HeaderText = "OperatorId";
      operatorIdTextBox.ReadOnly = true;
      operatorIdTextBox.Visible = false;

      dataGridViewRouteActions.Columns.Add(operatorIdTextBox);

      DataGridViewTextBoxColumn timeOfRoutingTextBox = new DataGridViewTextBoxColumn();
      timeOfRoutingTextBox.DataPropertyName = "TimeOfRouting";
      timeOfRoutingTextBox.Name = "TimeOfRouting";
      timeOfRoutingTextBox.HeaderText = "Time Of Routing";
      timeOfRoutingTextBox.ReadOnly = true;
      timeOfRoutingTextBox.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
      timeOfRoutingTextBox.Width = 100;

      dataGridViewRouteActions.Columns.Add(timeOfRoutingTextBox);

      DataGridViewTextBoxColumn actionTextBox = new DataGridViewTextBoxColumn();
      actionTextBox.DataPropertyName = "Action";
      actionTextBox.Name = "Action";
      actionTextBox.HeaderText = "Action";
      actionTextBox.ReadOnly = true;
      actionTextBox.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
      actionTextBox.Width = 100;

      dataGridViewRouteActions.Columns.Add(actionTextBox);

      DataGridViewTextBoxColumn timeOfActionTextBox = new DataGridViewTextBoxColumn();
      timeOfActionTextBox.DataPropertyName = "TimeOfAction";
      timeOfActionTextBox.Name = "TimeOfAction";
      timeOfActionTextBox.HeaderText = "Time Of Action";
      timeOfActionTextBox.ReadOnly = true;
      timeOfActionTextBox.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
      timeOfActionTextBox.Width = 100;

      dataGridViewRouteActions.Columns.Add(timeOfActionTextBox);

      DataGridViewTextBoxColumn commentsTextBox = new DataGridViewTextBoxColumn();
      commentsTextBox.DataPropertyName = "Comments";
      commentsTextBox.Name = "Comments";
      commentsTextBox.HeaderText = "Comments";
      commentsTextBox.ReadOnly = true;
      commentsTextBox.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
      commentsTextBox.Width = 100;

      dataGridViewRouteActions.Columns.Add(commentsTextBox);

      dataGridViewRouteActions.DataError += new DataGridViewDataErrorEventHandler(dataGridViewRouteActions_DataError);
      dataGridViewRouteActions.RowHeadersVisible = false;
      dataGridViewRouteActions.BackgroundColor = this.Parent.BackColor;
      dataGridViewRouteActions.DataBindingComplete += new DataGridViewBindingCompleteEventHandler(dataGridViewRouteActions_DataBindingComplete);
      // An "Edit Comment" menu item is created and wired to commentsToolStripItem_Click.
      commentsToolStripItem = new ToolStripMenuItem();
      commentsToolStripItem.Text = "Edit Comment";
      commentsToolStripItem.Click += new EventHandler(commentsToolStripItem_Click);

      commentsContextStrip = new ContextMenuStrip();
      //Add a ContextMenuStrip to the column only
      dataGridViewRouteActions.Columns["Comments"].ContextMenuStrip = commentsContextStrip;
      dataGridViewRouteActions.Columns["Comments"].ContextMenuStrip.Items.Add(commentsToolStripItem);
      // A CellMouseEnter handler is hooked up alongside the context menu.
      dataGridViewRouteActions.CellMouseEnter += new DataGridViewCellEventHandler(dataGridViewRouteActions_CellMouseEnter);
    }

    /// <summary>
    /// After binding, the Send To Alternate checkbox is editable only in rows whose
    /// AlternateOwnerId is not Guid.Empty. The cast expects a Guid in every such cell. Any
    /// exception ends the handler and is logged, skipping the threshold refresh below.
    /// </summary>
    private void dataGridViewRouteRecipients_DataBindingComplete(object sender, DataGridViewBindingCompleteEventArgs e)
    {
      try
      {
        int rowCount = dataGridViewRouteRecipients.Rows.Count;
        for (int rowIndex = 0; rowIndex < rowCount; rowIndex++)
        {
          Guid id = (Guid)dataGridViewRouteRecipients["AlternateOwnerId", rowIndex].Value;
          if (id.Equals(Guid.Empty))
            dataGridViewRouteRecipients["UseAlternate", rowIndex].ReadOnly = true;
          else
            dataGridViewRouteRecipients["UseAlternate", rowIndex].ReadOnly = false;
        }
        // GetThresholdValue sets selectionAvailable when the threshold value still needs to be set,
        // i.e. none could be read; the display is then refreshed with null instead of a number.
        bool selectionAvailable = false;
        double val = GetThresholdValue(ref selectionAvailable);
        if (selectionAvailable)
          UpdateRecipientGridThresholdDisplay(null);
        else
          UpdateRecipientGridThresholdDisplay(val);
      }
      catch (Exception ex)
      {
        Sage.Diagnostics.EventLogger.LogException(ex);
      }
    }

    private void dataGridViewRouteRecipients_DataError(object sender, DataGridViewDataErrorEventArgs e)
    {
      // Uses the column's header text, so a bad alternate value shows "Alternate is missing or no
      // longer valid".
      MessageBox.Show(string.Format("{0} is missing or no longer valid", dataGridViewRouteRecipients.Columns[e.ColumnIndex].HeaderText));
    }

    private void dataGridViewRouteActions_DataBindingComplete(object sender, DataGridViewBindingCompleteEventArgs e)
    {
    }

    private void dataGridViewRouteActions_DataError(object sender, DataGridViewDataErrorEventArgs e)
    {
      // Same message pattern as the recipient grid, naming the action column by its header.
      MessageBox.Show(string.Format("{0} is missing or no longer valid", dataGridViewRouteActions.Columns[e.ColumnIndex].HeaderText));
    }

    /// <summary>
    /// Built on first call and then returned from _operatorDataTable, so operators added later do
    /// not appear. Both recipient combo columns share this one table. A name falls back to
    /// SageUserName when the full name is empty. new Guid throws if a SageUserId is not a valid
    /// Guid string. The Guid.Empty row is appended last.
    /// </summary>
    private DataTable GetOperatorDataSource()
    {
      if (null == _operatorDataTable)
      {
        //build the list
        _operatorDataTable = new DataTable();
        DataColumn column = new DataColumn("OperatorId", typeof(Guid));
        _operatorDataTable.Columns.Add(column);
        _operatorDataTable.Columns.Add("Name");

        foreach (DMOperator op in _docManager.Settings.OperatorList)
        {
          DataRow row = _operatorDataTable.NewRow();
          row["OperatorId"] = new Guid(op.SageUserId);
          string name = op.SageSecurityFullName;
          if (string.IsNullOrEmpty(name))
            name = op.SageUserName;

          row["Name"] = name;
          _operatorDataTable.Rows.Add(row);
        }

        //add the empty row
        DataRow emptyRow = _operatorDataTable.NewRow();
        emptyRow["OperatorId"] = Guid.Empty;
        emptyRow["Name"] = string.Empty;

        _operatorDataTable.Rows.Add(emptyRow);
      }
      return _operatorDataTable;
    }

    /// <summary>
    /// Same shape as the operator table but rebuilt on every call and filtered per tracking record.
    /// The empty Guid.Empty row is added even when no operator qualifies, so the table always has
    /// at least one row.
    /// </summary>
    private DataTable GetForwardDataSource(RoutingTracking tracking)
    {
      //build the list
      DataTable table = new DataTable();
      DataColumn column = new DataColumn("OperatorId", typeof(Guid));
      table.Columns.Add(column);
      table.Columns.Add("Name");

      foreach (DMOperator op in _docManager.Settings.OperatorList)
      {
        Guid opId = new Guid(op.SageUserId);
        if (ShouldUserBeInForwardList(opId, tracking))
        {
          DataRow row = table.NewRow();
          row["OperatorId"] = opId;
          string name = op.SageSecurityFullName;
          if (string.IsNullOrEmpty(name))
            name = op.SageUserName;

          row["Name"] = name;
          table.Rows.Add(row);
        }
      }

      //add the empty row
      DataRow emptyRow = table.NewRow();
      emptyRow["OperatorId"] = Guid.Empty;
      emptyRow["Name"] = string.Empty;

      table.Rows.Add(emptyRow);

      return table;
    }

    /// <summary>
    /// Offers forwarding targets only while the workflow is InProgress; otherwise nobody qualifies.
    /// An operator is excluded if any of their actions still has an empty ActionTaken. For example,
    /// operator A with a pending action whose ActionTaken is "" is left out, while operator B with
    /// only "Approved" actions, or none, is included.
    /// </summary>
    private bool ShouldUserBeInForwardList(Guid operatorId, RoutingTracking tracking)
    {
      bool shouldAdd = false;

      if (tracking.WorkflowStatus == RoutingTrackingConstants.WorkflowStatus.InProgress)
      {
        shouldAdd = true;
        foreach (RoutingTrackingActions action in tracking.Actions)
        {
          if (action.ActorId.Equals(operatorId) && string.IsNullOrEmpty(action.ActionTaken))
          {
            shouldAdd = false;
            break;
          }
        }
      }

      return shouldAdd;
    }

    /// <summary>
    /// Loads only while _routingSettingData is null. Once a setting is cached, changing the combo
    /// does not reload it through this getter; RetrieveRoutingSettingData must be called directly.
    /// The result can still be null when nothing is selected or no setting is found.
    /// </summary>
    private RoutingSettingData RoutingSettingData
    {
      get
      {
        if (null == _routingSettingData)
          RetrieveRoutingSettingData();

        return _routingSettingData;
      }
    }

    private void RetrieveRoutingSettingData()
    {
      //if the cached one is already correct, don't bother retrieving
      if (null != _routingSettingData && cboRouteWorkflow.SelectedValue != null)
      {
        if (_routingSettingData.RoutingSettingId.Equals((Guid)cboRouteWorkflow.SelectedValue))
          return;
      }

      // The helper is disposed by the using block and is initialized with SOLVINOR_DEV_ID before
      // any lookup.
      using (RoutingSettingHelperPresentation helper = new RoutingSettingHelperPresentation(this))
      {
        helper.Initialize(SOLVINOR_DEV_ID);

        if (cboRouteWorkflow.SelectedValue != null)
        {
          Interop.Sage.Business.STO.RulesBasedRouting.RoutingSetting routingSetting = helper.GetRoutingSettingById((Guid)cboRouteWorkflow.SelectedValue);

          // _routingSettingData is replaced only when a setting is found; otherwise the field
          // keeps whatever it held before.
          if (null != routingSetting)
          {
            //load that bad boy
            _routingSettingData = new RoutingSettingData();
            _routingSettingData.DueAlertDays = routingSetting.DueAlertDays;
            _routingSettingData.ExpireAlertDays = routingSetting.ExpireAlertDays;
            // DocumentSource is always set to "DM" here, whatever the stored setting holds.
            _routingSettingData.DocumentSource = "DM";
            _routingSettingData.DocumentType = routingSetting.DocumentType;
            _routingSettingData.Name = routingSetting.Name;
            _routingSettingData.RoutingSettingId = new Guid(routingSetting.RoutingSettingId);
            _routingSettingData.Sequential = routingSetting.Sequential;
            _routingSettingData.ThresholdField = routingSetting.ThresholdField;
            _routingSettingData.DueDays = routingSetting.DueDays;
            _routingSettingData.ExpireDays = routingSetting.ExpireDays;
            _routingSettingData.AllowRecipientsToForward = routingSetting.AllowRecipientsToForward;

            Guid finalOwner = Guid.Empty;
            // An empty id string means no final owner: FinalOwnerId stays Guid.Empty and the name
            // is left unset. ResetFinalOwnerValue then shows the current user in Route mode.
            if (0 < routingSetting.FinalOwnerId.Length)
            {
              finalOwner = new Guid(routingSetting.FinalOwnerId);
              _routingSettingData.FinalOwnerName = GetUserDescriptionFromId(finalOwner);
            }
            _routingSettingData.FinalOwnerId = finalOwner;

            Guid altFinalOwner = Guid.Empty;
            if (0 < routingSetting.AlternateFinalOwnerId.Length)
            {
              altFinalOwner = new Guid(routingSetting.AlternateFinalOwnerId);
              _routingSettingData.AlternateFinalOwnerName = GetUserDescriptionFromId(altFinalOwner);
            }
            _routingSettingData.AlternateFinalOwnerId = altFinalOwner;

            List<RoutingRecipientSettingsData> recipientSettingsData = new List<RoutingRecipientSettingsData>();

            RoutingRecipientSettingMemoryContainer recipientContainer = routingSetting.GetRecipientContainer();
            if (null != recipientContainer)
            {
              //iterate through the recipients
              IPersistentObjectSet pos = recipientContainer as IPersistentObjectSet;
              if (null != pos)
              {
                BeginEndResult result;
                // Iteration starts only when Begin reports NO_ERROR. Next returns whether another
                // object follows, and the loop also stops if the iterator itself is null.
                IPersistentObjectIterator posIter = pos.Begin(out result);
                bool hasNext = (result == BeginEndResult.NO_ERROR);
                while (null != posIter && hasNext)
                {
                  RoutingRecipientSetting recipient = (RoutingRecipientSetting)posIter.Object;

                  if (null != recipient)
                  {
                    RoutingRecipientSettingsData rrsData = new RoutingRecipientSettingsData();
                    // A blank alternate leaves AlternateOwnerId at Guid.Empty. That matches the
                    // operator table's empty row and makes the UseAlternate cell read-only after
                    // binding.
                    if (!string.IsNullOrEmpty(recipient.AlternateOwner))
                    {
                      rrsData.AlternateOwnerId = new Guid(recipient.AlternateOwner);
                      rrsData.AlternateRecipientName = GetUserDescriptionFromId(rrsData.AlternateOwnerId);
                    }
                    rrsData.RecipientId = new Guid(recipient.RecipientId);
                    rrsData.RecipientName = GetUserDescriptionFromId(rrsData.RecipientId);
                    rrsData.RoutingRecipientId = new Guid(recipient.RoutingRecipientId);
                    rrsData.ThresholdMax = recipient.ThresholdMax;
                    rrsData.ThresholdMin = recipient.ThresholdMin;
                    rrsData.UseThresholdMax = recipient.UsingMaximumThreshold;
                    rrsData.UseThresholdMin = recipient.UsingMinimumThreshold;
                    // Every recipient starts with UseAlternate off; the user sets it through the
                    // grid checkbox.
                    rrsData.UseAlternate = false;
                    recipientSettingsData.Add(rrsData);
                  }
                  hasNext = posIter.Next();
                }
              }
            }

            // Assigned even when there is no container or no recipients, giving an empty array
            // rather than null.
            _routingSettingData.Recipients = recipientSettingsData.ToArray();
          }
        }
      }
    }

    /// <summary>
    /// Setting DataSource raises the grid's RowsAdded and DataBindingComplete handlers, which fill
    /// the threshold cells and the alternate checkbox state.
    /// </summary>
    private void ResetRecipientDataSource()
    {
      if (null != RoutingSettingData)
        dataGridViewRouteRecipients.DataSource = RoutingSettingData.Recipients;
      else
      {
        // With no setting loaded, the grid is bound to an empty list of recipients so it still has a
        // data source and shows no rows.
        dataGridViewRouteRecipients.DataSource = new RoutingRecipientSettingsData[0];
      }
    }

    /// <summary>
    /// Dates count forward from now by the setting's day values. For example, DueDays 5 and
    /// DueAlertDays 2 on a Monday at 10:00 give a due date of Saturday and an alert on Thursday,
    /// checked. DueAlertDays 0 puts the alert on the due date, unchecked. Does nothing when no
    /// setting is loaded.
    /// </summary>
    private void PrefillRouteDates()
    {
      if (null != RoutingSettingData)
      {
        DateTime now = DateTime.Now;
        dateTimePickerRouteDue.Value = now + new TimeSpan(RoutingSettingData.DueDays, 0, 0, 0);
        dateTimePickerRouteDueAlert.Value = dateTimePickerRouteDue.Value - new TimeSpan(RoutingSettingData.DueAlertDays, 0, 0, 0);
        if (RoutingSettingData.DueAlertDays > 0)
          dateTimePickerRouteDueAlert.Checked = true;
        else
          dateTimePickerRouteDueAlert.Checked = false;

        dateTimePickerRouteExpires.Value = now + new TimeSpan(RoutingSettingData.ExpireDays, 0, 0, 0);
        dateTimePickerRouteExpiresAlert.Value = dateTimePickerRouteExpires.Value - new TimeSpan(RoutingSettingData.ExpireAlertDays, 0, 0, 0);
        if (RoutingSettingData.ExpireAlertDays > 0)
          dateTimePickerRouteExpiresAlert.Checked = true;
        else
          dateTimePickerRouteExpiresAlert.Checked = false;

        // The time pickers all take the current time of day, so each combined due or expiry
        // timestamp keeps now's clock time.
        dateTimePickerRouteDueTime.Value = now;
        dateTimePickerRouteDueAlertTime.Value = now;
        dateTimePickerRouteExpiresAlertTime.Value = now;
        dateTimePickerRouteExpiresTime.Value = now;
      }
    }
  }
}
