/*
 * Implements rules based routing in the coding pane. It picks the workflows that apply to a
 * document type from the current classification, checks that a chosen workflow's users, threshold
 * value and dates are usable, and submits a route, response, override or re-route. Which of these
 * it submits depends on a mode derived from the document's tracking record. Methods share the
 * active document's route tracking id, the loaded routing settings, _routingLastUpdatedOn, the
 * dirty flag behind the submit button, and _preventRoutingUIRefresh. A submit runs batch
 * permission, mode lookup, concurrency and save checks, date overrides and the mode's action, then
 * refreshes unless the action already did.
 */
namespace VelraZo.DMPresentation
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Threading;
    using System.Windows.Forms;
    using Syncfusion.Windows.Forms.Grid;

    using Sage.Messaging;
    using VelraZo.CypressDVAAdapters;
    using VelraZo.CypressUIAdapters;
    using VelraZo.DMBusiness;
    using VelraZo.DMCommon;
    using VelraZo.DMIndex;
    using VelraZo.DMItemLists;
    using VelraZo.DMPresentation.Resources;
    using VelraZo.DMPresentation.Utils;
    using VelraZo.DMQuery;
    using VelraZo.DMUIExtensions;
    using Sage.Diagnostics;
    using RulesBasedRoutingSupport;

    #region UI panes

    /// <summary>
    /// UI for document classification, and common resource editing
    /// </summary>
    public partial class CodingPane : UserControl
    {
        #region Rules Based Routing fields

        /// <summary>
        /// Builds the workflows offered for a document type. An entry qualifies only if its
        /// DocumentType equals the argument exactly, it is not InActive, and its
        /// AdvancedFilterCriteria evaluate true against GetCurrentClassificationData, so unsaved
        /// values typed into the pane already count. Matches keep the order of _routingSettingList,
        /// and with no setting list loaded the result is an empty list, never null.
        /// </summary>
        private List<RoutingSettingListData> RetrieveApplicableRoutingLists(string documentType)
        {
            var returnList = new List<RoutingSettingListData>();

            // Gathered once before the loop so every setting is tested against the same snapshot
            // of stored plus on-screen index values.
            DMIndexesCollection indxColl = GetCurrentClassificationData();
            QueryFilterEngine engine = new QueryFilterEngine();
            // The engine needs the query index definitions to interpret the index ids named in
            // each criteria expression.
            engine.IndexListReference = _docManager.Settings.IndexList.QueryIndexes;
            if (_routingSettingList != null)
            {
                foreach (RoutingSettingListData item in _routingSettingList)
                {
                    if (item.DocumentType.Equals(documentType))
                    {
                        if (!item.InActive)
                        {
                            if (engine.EvaluateCriteria(item.AdvancedFilterCriteria, indxColl))
                            {
                                returnList.Add(item);
                            }
                        }
                    }
                }
            }

            return returnList;
        }

        #region Rules Based Route Workflow
        /// <summary>
        /// Resets the displayed workflows to be those that are available to the supplied doc type
        /// </summary>
        /// <returns>The number of workflows available to the supplied doc type</returns>
        private int ResetWorkflowDataSource(string documentType)
        {
            // Each call re-runs the filter, so workflows can appear or disappear as classification
            // values change; the combo box is bound to a newly built list each time.
            List<RoutingSettingListData> applcbleRtngLists = RetrieveApplicableRoutingLists(documentType);
            cboRouteWorkflow.DataSource = applcbleRtngLists;

            return applcbleRtngLists.Count;
        }

        
        #endregion

        #region Routing Support Methods

        /// <summary>
        /// Getter for tracking id.
        /// </summary>
        private Guid GetRoutingTrackingId()
        {

            // Guid.Empty doubles as not routed when there is no active document;
            // cmdRouteSubmit_Click and GetRoutingModeAndTracking only query tracking results for a
            // non-empty id.
            Guid routeTrackingId = Guid.Empty;

            DMDocument doc = this._docManager.ActiveDocument;
            if (null != doc)
            {
                routeTrackingId = doc.RouteTrackingId;
            }

            return routeTrackingId;
        }

        /// <summary>
        /// Stores the tracking id on the active document and does nothing without one.
        /// CanContinueWithSubmit passes setDirty false when it resyncs the id after a concurrency
        /// mismatch.
        /// </summary>
        private void SetRoutingTrackingId(Guid id, bool setDirty)
        {
            DMDocument doc = this._docManager.ActiveDocument;
            if (null != doc)
            {
                doc.RouteTrackingId = id;

                // If doing an invoke elsewhere, such as creation of a document to force an update 
                // to the dv properties so the tracking id is set properly, we cannot make the doc dirty as it
                // will freak out if SaveComplete event fires and document never had a filename attached to it.
                if (setDirty)
                {
                    // Only the ERMAQuery and UNIVERSALQUEUE control types mark the document dirty;
                    // for other hosts the dirty state is left untouched.
                    if ((_docManager.Documents.CypressAdapter.GetControlType() == CypressAdapter.CypressControlTypes.ERMAQuery)
                    || (_docManager.Documents.CypressAdapter.GetControlType() == CypressAdapter.CypressControlTypes.UNIVERSALQUEUE))
                    {
                        doc.IsDirty = true;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the numeric threshold value and reports through the ref flag whether it is still
        /// missing. The flag ends false when there is no active document, no routing setting or no
        /// threshold field, and also once any int or double value is found. The first pane control
        /// whose index id matches decides the lookup even if its value is empty; only when no
        /// control matches are the stored values summed. Example: stored values 100.5, 20 and a
        /// string give 120.5 with the flag false.
        /// </summary>
        private double GetThresholdValue(ref bool doesThresholdValueNeedToBeSet)
        {
            double retVal = 0;
            doesThresholdValueNeedToBeSet = false;
            DMDocument doc = this._docManager.ActiveDocument;
            if ((null != doc) && (null != RoutingSettingData))
            {
                // Make sure there is a threshold field
                if (string.IsNullOrEmpty(RoutingSettingData.ThresholdField) == false)
                {
                    // Assume the value is missing until a usable number turns up; the flag stays
                    // true if every value found is null or of another type.
                    doesThresholdValueNeedToBeSet = true;
                    bool retrievedValue = false;
                    // Iterate through controls to see if the threshold field is on the coding pane
                    foreach (var obj in this._dynamicControls)
                    {
                        IIndexControl idxCntrl = obj as IIndexControl;
                        if (null != idxCntrl)
                        {
                            // First see if we have a match in the ui controls
                            if (idxCntrl.IndexRef.Id.Equals(RoutingSettingData.ThresholdField))
                            {
                                object cypressValue = idxCntrl.CypressValue;
                                if (null != cypressValue)
                                {

                                    // Exact type checks: only boxed double and int count, so a
                                    // decimal, float, long or numeric string leaves the flag set.
                                    if (cypressValue.GetType() == typeof(System.Double))
                                    {
                                        retVal += (double)cypressValue;
                                        doesThresholdValueNeedToBeSet = false;
                                    }
                                    else if (cypressValue.GetType() == typeof(int))
                                    {
                                        retVal += Convert.ToDouble((int)cypressValue);
                                        doesThresholdValueNeedToBeSet = false;
                                    }

                                }
                                // A matching control ends the search even when its value was
                                // unusable, which also skips the stored-index fallback below.
                                retrievedValue = true;
                                break;
                            }
                        }
                        if (obj is APCustomCodingPaneControl)
                        {
                            APCustomCodingPaneControl customCntrl = obj as APCustomCodingPaneControl;
                            if (null != customCntrl)
                            {
                                // Custom coding pane controls resolve the threshold themselves and
                                // update both ref arguments; a true return means they handled the
                                // field and the search stops.
                                if (customCntrl.GetThresholdValue(RoutingSettingData.ThresholdField, ref doesThresholdValueNeedToBeSet, ref retVal))
                                {
                                    retrievedValue = true;
                                    break;
                                }
                            }
                        }
                    }
                    // The index was not found on the coding pane, so we need to check underlying DMIndexesCollection
                    if (retrievedValue == false)
                    {
                        // Every numeric entry of a multi-valued index is added into the total, not
                        // just the first.
                        DMIndexValuesCollection thresholdIndices = (DMIndexValuesCollection)doc.CurrentIndexes[RoutingSettingData.ThresholdField];
                        if ((null != thresholdIndices) && (thresholdIndices.Count > 0))
                        {
                            for (int i = 0; i < thresholdIndices.Count; i++)
                            {
                                object thresholdIndexValue = thresholdIndices[i];
                                if (thresholdIndexValue != null)
                                {
                                    if (thresholdIndexValue.GetType() == typeof(System.Double))
                                    {
                                        doesThresholdValueNeedToBeSet = false;
                                        retVal += (double)thresholdIndexValue;
                                    }
                                    else if (thresholdIndexValue.GetType() == typeof(int))
                                    {
                                        doesThresholdValueNeedToBeSet = false;
                                        retVal += Convert.ToDouble((int)thresholdIndexValue);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return retVal;
        }



        /// <summary>
        /// Merges on-screen values into the document's current indexes for filter evaluation,
        /// returning null when there is no active document. Controls with single or multiple
        /// display type overwrite the entry for their index id with their CypressValue. The writes
        /// go into the collection object returned by CurrentIndexes.
        /// </summary>
        private DMIndexesCollection GetCurrentClassificationData()
        {
            DMIndexesCollection retVal = null;
            DMDocument doc = this._docManager.ActiveDocument;
            if (null != doc)
            {
                retVal = doc.CurrentIndexes;
                foreach (object obj in _dynamicControls)
                {
                    IIndexControl idxCntrl = obj as IIndexControl;
                    if (null != idxCntrl)
                    {
                        if (idxCntrl.IndexRef.DisplayType.Equals(Index.IndexDisplayType.single) ||
                            idxCntrl.IndexRef.DisplayType.Equals(Index.IndexDisplayType.multiple))
                        {
                            DMIndexValuesCollection tmpCol = (DMIndexValuesCollection)retVal[idxCntrl.IndexRef.Id];
                            bool found = false;
                            // A count above one is the only case treated as already populated and
                            // left alone; an empty or single-valued entry is replaced by the
                            // control's value.
                            if ((null != tmpCol) && (tmpCol.Count > 1))
                            {
                                found = true;
                            }
                            if (found == false)
                            {
                                retVal[idxCntrl.IndexRef.Id] = idxCntrl.CypressValue;
                            }
                        }
                    }
                }
            }
            return retVal;
        }
        #endregion
        #endregion

        #region Private Methods

        /// <summary>
        /// Combines the date and time value, initializing a date time with the value
        /// </summary>
        private DateTime CombineDateAndTime(DateTime date, DateTime time)
        {
            // Takes year, month and day from the first argument and hour, minute and second from
            // the second. Milliseconds are dropped, so a stored value with a fraction of a second
            // never compares equal to a combined picker value in the Has...Changed checks.
            DateTime combined = new DateTime(date.Year, date.Month, date.Day, time.Hour, time.Minute, time.Second);
            return combined;
        }
      
        /// <summary>
        /// Maps a tracking record to the UI mode. A null record means never routed, giving Route,
        /// and an empty RoutingTrackingId gives MissingData. InProgress gives Respond if the
        /// current user may act and DisplayActions otherwise, Completed gives DisplayActions, and
        /// any other status gives ReRoute.
        /// </summary>
        private RoutingMode GetRoutingMode(RoutingTracking tracking)
        {
            RoutingMode mode = RoutingMode.Route;

            if (null != tracking)
            {
                if (tracking.RoutingTrackingId.Equals(Guid.Empty))
                {
                    mode = RoutingMode.MissingData;
                }
                else if (tracking.WorkflowStatus == RoutingTrackingConstants.WorkflowStatus.InProgress)
                {
                    if (IsCurrentUserAbleToRespond(tracking))
                        mode = RoutingMode.Respond;
                    else
                        mode = RoutingMode.DisplayActions;
                }
                else if (tracking.WorkflowStatus == RoutingTrackingConstants.WorkflowStatus.Completed)
                {
                    mode = RoutingMode.DisplayActions;
                }
                else
                {
                    mode = RoutingMode.ReRoute;
                }
            }
            return mode;
        }

        /// <summary>
        /// Tests if the current user is set up to act on the document
        /// </summary>
        private bool IsCurrentUserAbleToRespond(RoutingTracking tracking)
        {
            // The current user's SageUserId string is parsed with the Guid constructor, which
            // throws if the string is not in a Guid format.
            return RBRDocumentHelper.IsUserAbleToRespond(new System.Guid(_docManager.Settings.OperatorList.CurrentUser.SageUserId), tracking);
        }

        /// <summary>
        /// Records the dirty flag and recomputes whether the submit button is enabled from the
        /// action combo, the forward combo and the button caption. Dirty with Forward selected
        /// enables only when a forward row with a non-empty Guid is chosen; dirty with another
        /// action enables. Dirty with no action enables unless the caption contains Submit and no
        /// date was overridden. Clean enables only a Re-Route caption.
        /// </summary>
        private void SetRoutingDataDirty(bool dirty)
        {
            this._routingDataDirty = dirty;

            if (this._routingDataDirty)
            {
                if (cboRouteAction.SelectedIndex > -1)
                {
                    if (cboRouteAction.SelectedItem.ToString().Equals("Forward"))
                    {
                        if (cboRouteForward.SelectedIndex > -1)
                        {
                            // The first column of the bound row holds the target id; Guid.Empty
                            // marks an entry that does not enable forwarding.
                            if (!((Guid)((DataRowView)cboRouteForward.SelectedItem).Row.ItemArray[0]).Equals(Guid.Empty))
                            {
                                cmdRouteSubmit.Enabled = true;
                            }
                            else
                            {
                                cmdRouteSubmit.Enabled = false;
                            }
                        }
                        else
                        {
                            cmdRouteSubmit.Enabled = false;
                        }
                    }
                    else
                    {
                        cmdRouteSubmit.Enabled = true;
                    }
                }
                else
                {
                    // No action is picked while the caption says Submit, so the only pending
                    // change that enables submitting is a date override.
                    if (cmdRouteSubmit.Text.Contains("Submit"))
                    {
                        if (HasRoutingDateDataBeenOverriden())
                        {
                            cmdRouteSubmit.Enabled = true;
                        }
                        else
                        {
                            cmdRouteSubmit.Enabled = false;
                        }
                    }
                    else
                    {
                        cmdRouteSubmit.Enabled = true;
                    }
                }
            }
            else
            {
                if (cmdRouteSubmit.Text.Contains("Re-Route"))
                {
                    cmdRouteSubmit.Enabled = true;
                }
                else
                {
                    cmdRouteSubmit.Enabled = false;
                }
            }
        }

        #endregion

        #region Rules Based Route Workflow events

        /// <summary>
        /// Loads the chosen workflow's settings, then validates that all its users still exist,
        /// showing a message if not. An invalid workflow is cleared; a valid one gets fresh
        /// feedback controls, prefilled dates and a recomputed submit state via
        /// SetRoutingDataDirty(true).
        /// </summary>
        private void cboRouteWorkflow_SelectionChangeCommitted(object sender, EventArgs e)
        {
            if (null != this.cboRouteWorkflow.SelectedValue)
            {
                // Must run first because the recipient check below reads RoutingSettingData.
                RetrieveRoutingSettingData();

                if (!AreRoutingSettingRecipientsStillValid(true))
                {
                    // User is fully destroyed, clear the workflow, we don't want to easily allow them to re-route since it's likely our
                    // underlying mechanism for checking caused the error to be displayed.
                    ClearRouteWorklow();
                   
                }
                else
                {
                    ResetRoutingFeedbackControls();
                    PrefillRouteDates();
                    SetRoutingDataDirty(true);
                }
            }
        }

        /// <summary>
        /// Drops the selection and the cached setting data before resetting the feedback controls,
        /// then marks routing clean so the submit button is enabled only for a Re-Route caption.
        /// </summary>
        private void ClearRouteWorklow()
        {
            this.cboRouteWorkflow.SelectedIndex = -1;
            this.cboRouteWorkflow.Text = "";
            this._routingSettingData = null;
            ResetRoutingFeedbackControls();
            
            SetRoutingDataDirty(false);
        }

        /// <summary>
        /// Auto-selects the first workflow and validates it without messages. Setting index 0
        /// requires the bound list to hold at least one workflow, the count ResetWorkflowDataSource
        /// returns. Dates are prefilled only when the reset reports Route mode, so dates of an
        /// existing route are not overwritten here.
        /// </summary>
        private void PrefillRouteWorkflow()
        {
            this.cboRouteWorkflow.SelectedIndex = 0;
            if (null != this.cboRouteWorkflow.SelectedValue)
            {
                RetrieveRoutingSettingData();
                if (!AreRoutingSettingRecipientsStillValid(false))
                {
                    // Clear workflow as user didn't respond.
                    ClearRouteWorklow();
                }
                else
                {
                    RoutingMode mode = ResetRoutingFeedbackControls();
                    if (mode == RoutingMode.Route)
                    {
                        PrefillRouteDates();
                    }
                    SetRoutingDataDirty(true);
                }
            }
        }

        /// <summary>
        /// The row index comes from mouseLocation rather than the event args; negative values such
        /// as header rows open nothing.
        /// </summary>
        private void dataGridViewRouteActions_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            // Display comments control on double click.
       
            if (0 <= mouseLocation.RowIndex)
            {
                this.LaunchCommentsDialog(mouseLocation.RowIndex);
            }
        }

        private void dataGridViewRouteActions_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Display comments control when Enter key is struck.

            if (e.KeyChar == '\r')
            {
                // Marking Enter handled stops further default handling of the key; the comments
                // dialog then opens for the current row.
                e.Handled = true;

                this.LaunchCommentsDialog(this.dataGridViewRouteActions.CurrentRow.Index);
            }
        }

        /// <summary>
        /// Picking a forward target re-runs the enable rules, which for Forward require a non-empty
        /// target id.
        /// </summary>
        private void cboRouteForward_SelectionChangeCommitted(object sender, EventArgs e)
        {
            SetRoutingDataDirty(true);
        }

        /// <summary>
        /// Returns true when every user the workflow names is still in the operator list, and also
        /// when no workflow settings are loaded. Recipients are checked in order, each alternate
        /// owner only when non-empty, then the final owner and alternate final owner when
        /// non-empty. The first missing user ends the checks, so at most one message is shown, and
        /// only when displayMessages is true.
        /// </summary>
        private bool AreRoutingSettingRecipientsStillValid(bool displayMessages)
        {
            bool retVal = true;
            string msg;
            if (null != RoutingSettingData)
            {
                // Check to see if the recipients are no longer available (e.g, user was deleted)
                foreach (cytenor.RoutingRecipientSettingsData rec in RoutingSettingData.Recipients)
                {
                    // Membership is tested with the Guid's ToString form.
                    if (!this._docManager.Settings.OperatorList.Contains(rec.RecipientId.ToString()))
                    {
                        retVal = false;
                        if (displayMessages)
                        {
                            msg = String.Format(Thread.CurrentThread.CurrentCulture, DMResources.msgDeletedRecipient, this.cboRouteWorkflow.Text, this.cboRouteWorkflow.Text);
                            CommonUIFunctions.DMMessageBox(this, msg, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                        }
                        break;
                    }
                    else
                    {
                        // Make sure the recipient is not set which is the Guid.Empty GUID.
                        if (!rec.AlternateOwnerId.Equals(Guid.Empty))
                        {
                            // Verify alternate user with given id is available
                            if (!this._docManager.Settings.OperatorList.Contains(rec.AlternateOwnerId.ToString()))
                            {
                                retVal = false;
                                if (displayMessages)
                                {
                                    msg = String.Format(Thread.CurrentThread.CurrentCulture, DMResources.msgDeletedAlternateRecipient, this.cboRouteWorkflow.Text, this.cboRouteWorkflow.Text);
                                    CommonUIFunctions.DMMessageBox(this, msg, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                                }
                                break;
                            }
                        }
                    }
                }

                // If still valid
                if (retVal)
                {
                    // Guid.Empty means no final owner is configured, so it is not looked up.
                    if (!RoutingSettingData.FinalOwnerId.Equals(Guid.Empty))
                    {
                        if (!this._docManager.Settings.OperatorList.Contains(RoutingSettingData.FinalOwnerId.ToString()))
                        {
                            retVal = false;
                            if (displayMessages)
                            {
                                msg = String.Format(Thread.CurrentThread.CurrentCulture, DMResources.msgDeletedFinalOwner, this.cboRouteWorkflow.Text, this.cboRouteWorkflow.Text);
                                CommonUIFunctions.DMMessageBox(this, msg, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                            }
                        }
                    }
                }
                if (retVal)
                {
                    if (!RoutingSettingData.AlternateFinalOwnerId.Equals(Guid.Empty))
                    {
                        if (!this._docManager.Settings.OperatorList.Contains(RoutingSettingData.AlternateFinalOwnerId.ToString()))
                        {
                            retVal = false;
                            if (displayMessages)
                            {
                                msg = String.Format(Thread.CurrentThread.CurrentCulture, DMResources.msgDeletedAlternateFinalOwner, this.cboRouteWorkflow.Text, this.cboRouteWorkflow.Text);
                                CommonUIFunctions.DMMessageBox(this, msg, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                            }
                        }
                    }
                }
            }
            return retVal;
        }

        /// <summary>
        /// True when the combined due date and time from the pickers differs from the tracking
        /// record; reads tracking.DueOn, so a record is required.
        /// </summary>
        private bool HasDueOnChanged(RoutingTracking tracking)
        {
            bool retVal = false;
            if (tracking.DueOn != CombineDateAndTime(this.dateTimePickerRouteDue.Value, this.dateTimePickerRouteDueTime.Value))
            {
                retVal = true;
            }
            return retVal;
        }

        private bool HasExpiresOnChanged(RoutingTracking tracking)
        {
            bool retVal = false;
            if (tracking.ExpiresOn != CombineDateAndTime(this.dateTimePickerRouteExpires.Value, this.dateTimePickerRouteExpiresTime.Value))
            {
                retVal = true;
            }
            return retVal;
        }

        /// <summary>
        /// DateTime.MinValue in the record means no due alert. A change is reported when an alert
        /// is turned on where none was stored, turned off where one was, or the combined alert date
        /// and time differs. Example: a stored alert with the box now unchecked is a change.
        /// </summary>
        private bool HasDueAlertOnChanged(RoutingTracking tracking)
        {
            bool retVal = false;
            if (tracking.DueAlertOn.Equals(DateTime.MinValue) && this.dateTimePickerRouteDueAlert.Checked)
            {
                retVal = true;
            }
            else if ((tracking.DueAlertOn > DateTime.MinValue) && (this.dateTimePickerRouteDueAlert.Checked == false))
            {
                retVal = true;
            }
            else if (tracking.DueAlertOn != CombineDateAndTime(this.dateTimePickerRouteDueAlert.Value, this.dateTimePickerRouteDueAlertTime.Value))
            {
                retVal = true;
            }
            return retVal;
        }

        /// <summary>
        /// Same rules as HasDueAlertOnChanged, applied to the expiry alert pickers and
        /// ExpiresAlertOn.
        /// </summary>
        private bool HasExpiresAlertOnChanged(RoutingTracking tracking)
        {
            bool retVal = false;
            if (tracking.ExpiresAlertOn.Equals(DateTime.MinValue) && this.dateTimePickerRouteExpiresAlert.Checked)
            {
                retVal = true;
            }
            else if ((tracking.ExpiresAlertOn > DateTime.MinValue) && (this.dateTimePickerRouteExpiresAlert.Checked == false))
            {
                retVal = true;
            }
            else if (tracking.ExpiresAlertOn != CombineDateAndTime(this.dateTimePickerRouteExpiresAlert.Value, this.dateTimePickerRouteExpiresAlertTime.Value))
            {
                retVal = true;
            }
            return retVal;
        }

        /// <summary>
        /// Submit handler. After the batch check it derives the mode, runs CanContinueWithSubmit
        /// (which may save classification changes), applies any date overrides, then dispatches by
        /// mode. Branches that act themselves clear shouldRoutingControlsBeRefreshed; otherwise the
        /// controls are refreshed at the end. Any exception is logged and not rethrown.
        /// </summary>
        private void cmdRouteSubmit_Click(object sender, EventArgs e)
        {
            try
            {
                // Check if can save classification changes for batch first
                if (IsSaveClassificationAllowedForBatch() == false)
                {
                    // Restricted multi-doc batch does not allow classification edits, so abort file header save.
                    return;
                }

                //Determine the routing mode, route or re-route
                RoutingMode routeMode = RoutingMode.Route;
                RoutingTracking tracking = null;
                Guid routeTrackingId = GetRoutingTrackingId();
                // No tracking id means the document was never routed, so the mode stays Route and
                // tracking stays null.
                if (Guid.Empty != routeTrackingId)
                {
                    IRouteTrackingResults results = new RouteTrackingResults();
                    tracking = results.RetrieveTrackingResults(routeTrackingId);
                    routeMode = this.GetRoutingMode(tracking);
                }

                bool shouldRoutingControlsBeRefreshed = true;
                // The ref flag lets the concurrency and save checks suppress the final refresh
                // when they already refreshed the UI themselves.
                bool continueWithSubmit = CanContinueWithSubmit(routeTrackingId, tracking, routeMode, ref shouldRoutingControlsBeRefreshed);
                if (continueWithSubmit)
                {
                    // Check to see if the routing dates have been override
                    if (HasRoutingDateDataBeenOverriden())
                    {
                        bool overrideDueOn = HasDueOnChanged(tracking);
                        bool overrideDueAlertOn = HasDueAlertOnChanged(tracking);
                        bool overrideExpiresOn = HasExpiresOnChanged(tracking);
                        bool overrideExpiresAlertOn = HasExpiresAlertOnChanged(tracking);

                        // Only a real difference from the stored tracking dates produces an
                        // override request; each flag tells the handler which of the four dates to
                        // apply.
                        if (overrideDueOn || overrideDueAlertOn || overrideExpiresOn || overrideExpiresAlertOn)
                        {
                            cytenor.RoutingDateOverrideData rdod = new cytenor.RoutingDateOverrideData();
                            rdod.OverrideDueOn = overrideDueOn;
                            rdod.OverrideDueAlertOn = overrideDueAlertOn;
                            rdod.OverrideExpiresOn = overrideExpiresOn;
                            rdod.OverrideExpiresAlertOn = overrideExpiresAlertOn;
                            
                            // Due and expiry dates are always filled in; the alert dates stay
                            // MinValue with their Enabled flag false unless the matching alert box
                            // is checked.
                            rdod.DueOn = CombineDateAndTime(this.dateTimePickerRouteDue.Value, this.dateTimePickerRouteDueTime.Value);
                            rdod.ExpiresOn = CombineDateAndTime(this.dateTimePickerRouteExpires.Value, this.dateTimePickerRouteExpiresTime.Value);
                            rdod.ExpresAlertOn = DateTime.MinValue;
                            rdod.ExpireAlertEnabled = false;
                            if (this.dateTimePickerRouteExpiresAlert.Checked)
                            {
                                rdod.ExpresAlertOn = CombineDateAndTime(this.dateTimePickerRouteExpiresAlert.Value, this.dateTimePickerRouteExpiresAlertTime.Value);
                                rdod.ExpireAlertEnabled = true;
                            }
                            rdod.DueAlertOn = DateTime.MinValue;
                            rdod.DueAlertEnabled = false;
                            if (this.dateTimePickerRouteDueAlert.Checked)
                            {
                                rdod.DueAlertOn = CombineDateAndTime(this.dateTimePickerRouteDueAlert.Value, this.dateTimePickerRouteDueAlertTime.Value);
                                rdod.DueAlertEnabled = true;
                            }

                            // Validation shows its own messages; if it fails the override is
                            // skipped, but the mode-specific action below still runs.
                            if (AreRoutingDatesValid())
                            {
                                try
                                {
                                    _rbrDocumentHelper.HandleOverrideDateEvents(routeTrackingId, rdod);
                                }
                                catch (Exception exc)
                                {
                                    // An override failure goes to HandleInvokeResponseException
                                    // instead of aborting the rest of the submit.
                                    HandleInvokeResponseException(exc, routeTrackingId);
                                }
                                shouldRoutingControlsBeRefreshed = true;
                            }
                        }
                    }


                    if (routeMode == RoutingMode.Route)
                    {
                        // In Route mode a Re-Route caption means nothing is submitted; the
                        // controls are just refreshed.
                        if (cmdRouteSubmit.Text.Contains("Re-Route"))
                        {
                            shouldRoutingControlsBeRefreshed = true;
                        }
                        else
                        {
                            RouteDocument();
                            shouldRoutingControlsBeRefreshed = false;
                        }
                    }
                    else if (routeMode == RoutingMode.Respond)
                    {
                        if (this.cboRouteAction.SelectedIndex > -1)
                        {
                            // Forward appears in both the recipient and override lists; testing
                            // recipient responses first sends Forward in Respond mode through
                            // InvokeRoutingResponse.
                            if (IsActionARecipientResponse(cboRouteAction.SelectedItem.ToString()))
                            {
                                InvokeRoutingResponse(routeTrackingId, tracking);
                                shouldRoutingControlsBeRefreshed = false;
                            }
                            else if (IsActionAnOverrideResponse(cboRouteAction.SelectedItem.ToString()))
                            {
                                InvokeOverrideResponse(routeTrackingId, tracking);
                                shouldRoutingControlsBeRefreshed = false;
                            }
                        }
                    }
                    else if ((routeMode == RoutingMode.ReRoute) || (routeMode == RoutingMode.MissingData))
                    {
                        DMDocument doc = this._docManager.ActiveDocument;
                        if (null != doc)
                        {
                            // ReRoute and MissingData both go through the re-route helper, after
                            // which controls and UI are refreshed here directly.
                            this._rbrDocumentHelper.HandleReRoute();
                            RefreshRoutingControls();
                            this.UpdateUI(false);
                            shouldRoutingControlsBeRefreshed = false;
                        }
                    }
                    else if ((RoutingMode.DisplayActions == routeMode) &&
                                (this.DoesUserHaveRoutingOverridePermissions()))
                    {
                        // Users who cannot respond may still skip, forward or terminate from
                        // DisplayActions when they hold override permission; any other selection
                        // only triggers the final refresh.
                        if ((cboRouteAction.SelectedIndex > -1) &&
                            (IsActionAnOverrideResponse(cboRouteAction.SelectedItem.ToString())))
                        {
                            InvokeOverrideResponse(routeTrackingId, tracking);
                            shouldRoutingControlsBeRefreshed = false;
                        }
                    }
                }
                if (shouldRoutingControlsBeRefreshed)
                {
                    RefreshRoutingControls();
                }
            }
            catch (Exception ex)
            {
                Sage.Diagnostics.EventLogger.LogException(ex);
            }
        }

        /// <summary>
        /// Checks three ordering rules on the picker values: due not after expiry, an enabled due
        /// alert not after due, and an enabled expiry alert not after expiry. Every rule is
        /// checked, so up to three error boxes can appear. Example: due 10:00 and expiry 09:00 on
        /// the same day fails the first rule; equal times pass because the comparisons are strict.
        /// </summary>
        private bool AreRoutingDatesValid()
        {
            bool retVal = true;

            DateTime due = this.CombineDateAndTime(this.dateTimePickerRouteDue.Value, this.dateTimePickerRouteDueTime.Value);
            bool dueAlert = this.dateTimePickerRouteDueAlert.Checked;
            DateTime dueAlertOn = this.CombineDateAndTime(this.dateTimePickerRouteDueAlert.Value, this.dateTimePickerRouteDueAlertTime.Value);
            DateTime expires = this.CombineDateAndTime(this.dateTimePickerRouteExpires.Value, this.dateTimePickerRouteExpiresTime.Value);
            DateTime expiresAlertOn = this.CombineDateAndTime(this.dateTimePickerRouteExpiresAlert.Value, this.dateTimePickerRouteExpiresAlertTime.Value);
            bool expiresAlert = this.dateTimePickerRouteExpiresAlert.Checked;

            if (due > expires)
            {
                retVal = false;
                CommonUIFunctions.DMMessageBox(this, DMResources.msgDueGreaterThanExpiration, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            if (dueAlert && (dueAlertOn > due))
            {
                retVal = false;
                CommonUIFunctions.DMMessageBox(this, DMResources.msgDueAlertGreaterThanDue, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            if (expiresAlert && (expiresAlertOn > expires))
            {
                retVal = false;
                CommonUIFunctions.DMMessageBox(this, DMResources.msgExpirationAlertGreaterThanExpiration, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            return retVal;
        }

        /// <summary>
        /// Decides whether routing can reach anyone. Without a threshold field any recipient is
        /// enough; with one, the threshold value must resolve and at least one recipient's min and
        /// max settings must accept it per IsThresholdCriteriaMet. On failure one message says
        /// either that the threshold field needs a value or that no recipients qualify.
        /// RoutingSettingData must be loaded.
        /// </summary>
        private bool DoesARecipientMeetThresholdCriteria()
        {
            bool retVal = false;
            bool doesThresholdValueNeedToBeSet = false;


            if (string.IsNullOrEmpty(RoutingSettingData.ThresholdField))
            {
                // With no threshold field and an empty recipient list the result is false, and the
                // no-recipients message is shown.
                if (RoutingSettingData.Recipients.Length > 0)
                {
                    retVal = true;
                }
            }
            else
            {
                double thresholdVaue = GetThresholdValue(ref doesThresholdValueNeedToBeSet);
                // An unresolved value skips the recipient tests, leaving false with the flag set,
                // which selects the missing-threshold message.
                if (!doesThresholdValueNeedToBeSet)
                {
                    foreach (cytenor.RoutingRecipientSettingsData recip in RoutingSettingData.Recipients)
                    {
                        if (RBRDocumentHelper.IsThresholdCriteriaMet(recip.ThresholdMax,
                                                                     recip.UseThresholdMax,
                                                                     recip.ThresholdMin,
                                                                     recip.UseThresholdMin,
                                                                     thresholdVaue))
                        {
                            retVal = true;
                            break;
                        }
                    }
                }
            }

	    if (retVal == false)
	    {
		    if (doesThresholdValueNeedToBeSet)
		    {
			    // Coding pane is opening, so underlying indexes of the document are not available

			    string indexDescription = string.Empty;
			    // Looks up the index's display name among the doc type's coding indexes; the last
			    // match wins, and with none the generic message is used.
			    foreach (ActiveIndex indx in this._docManager.ActiveDocument.DocType.CodingIndexesInUse)
			    {
				    if (indx.IndexId.Equals(RoutingSettingData.ThresholdField))
				    {
					    indexDescription = indx.Description;
				    }
			    }

			    string msg = string.Empty;
			    if (string.IsNullOrEmpty(indexDescription))
			    {
				    msg = DMResources.msgRequiredThresholdWithoutField;
			    }
			    else
			    {
				    msg = String.Format(Thread.CurrentThread.CurrentCulture, DMResources.msgRequiredThresholdWithField, indexDescription, indexDescription);
			    }

			    CommonUIFunctions.DMMessageBox(this, msg, MessageBoxButtons.OK, MessageBoxIcon.Error);
		    }
		    else
		    {
			    CommonUIFunctions.DMMessageBox(this, DMResources.msgNoRecipientsToRoute, MessageBoxButtons.OK, MessageBoxIcon.Error);
		    }
	    }
            return retVal;
        }

        /// <summary>
        /// Concurrency gate before submitting. For UnregisteredEmail it only runs the
        /// classification check. Otherwise it returns false when there is no active document, the
        /// DV's stored tracking id differs from this submit's, classification changes block it, or
        /// the tracking record changed since loading. Approve, Review and Reject in Respond mode
        /// are exempt from that last test. A null tracking record passes.
        /// </summary>
        private bool CanContinueWithSubmit(Guid routeTrackingId, RoutingTracking tracking, RoutingMode mode, ref bool shouldRoutingControlsBeRefreshed)
        {
            bool retVal = false;
            if ((this._docManager.Documents.CypressAdapter.GetControlType() == CypressAdapter.CypressControlTypes.UnregisteredEmail))
            {
                if (!ShouldOtherUserClassificationChangesPreventSubmit(ref shouldRoutingControlsBeRefreshed))
                {
                    retVal = true;
                }
            }
            else
            {
                DMDocument doc = this._docManager.ActiveDocument;
                if (null != doc)
                {
                    // check to see if the routeTrackingId is the same for the document, 
                    //e.g., the document has been routed since the time the action screen was opened.
                    Guid storedRouteTrackingId = System.Guid.Empty;
                    // Reads the id freshly from the DV indexes; a missing or empty value counts as
                    // Guid.Empty, which matches an unrouted document.
                    DMIndexesCollection activeIndices = doc.GetIndexesFromDV();
                    if (activeIndices != null)
                    {
                        object indexValue = activeIndices.GetSingleValue("TS_DM_RouteTrackingId");
                        if (null != indexValue)
                        {
                            string id = indexValue.ToString();
                            if (!string.IsNullOrEmpty(id))
                            {
                                storedRouteTrackingId = new System.Guid(id);
                            }
                        }
                    }
        
                    // On mismatch the local id is resynced without marking the document dirty, and
                    // false is returned so the user retries against the current routing.
                    if (!storedRouteTrackingId.Equals(routeTrackingId))
                    {
                        // Display error message
                        CommonUIFunctions.DMMessageBox(this, DMResources.msgConcurrencyRoutingHasChanged, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        // Refresh tracking id
                        SetRoutingTrackingId(storedRouteTrackingId, false);
                    }
                    else if (ShouldOtherUserClassificationChangesPreventSubmit(ref shouldRoutingControlsBeRefreshed))
                    {
                        retVal = false;
                    }
                    else
                    {
                        // Check to see if the mode is route because, in the cases of re-route and missing data, there is no way
                        // to know for sure if the underlying routing tracking was modified, and it does not really matter anyway
                        // since the default document modifying events are suppressed.

                        // if changes to the document has caused a mode change, everything has already been handled, at the conclusion
                        // of ShouldOtherUserClassificationChangesPreventSubmit.  Refresh UI by doing another getTrackingMode and mode change events

                        // After figuring out the above, we need to determine collisions in the identical mode scenarios.
                        // 1. in route mode, the classification is all that has changed, so nothing to do here
                        // 2. in re-mode/missing data, routing was changed.  Can't do anything specific really, so ignore
                        // 3. in display mode, the stored last updated vs the invoked last updated must be equal, or the user got modified.  
                        // 3a. if the user modified equals the last updated, then routing has been doubly modified ignore all changes.
                        // 4. in respond mode, routing must match always, as routing action response would fail.
                        // 4a. if the user, and action are the same, continue with the action.
                        if (tracking != null)
                        {
                            // _routingLastUpdatedOn is compared with the record's current
                            // LastUpdated; any difference is treated as a concurrent routing
                            // change.
                            if (!tracking.LastUpdated.Equals(this._routingLastUpdatedOn))
                            {
                                if ((cboRouteAction.SelectedIndex > -1) && (RoutingMode.Respond == mode))
                                {
                                    // Only Approve, Review and Reject pass after a concurrent
                                    // change; every other response type shows the concurrency
                                    // message and returns false.
                                    RoutingResponseType responseType = GetRoutingResponseType();
                                    switch (responseType)
                                    {
                                        case RoutingResponseType.Approve:
                                        case RoutingResponseType.Review:
                                        case RoutingResponseType.Reject:
                                            {
                                                retVal = true;
                                                break;
                                            }
                                        default:
                                            {
                                                CommonUIFunctions.DMMessageBox(this, DMResources.msgConcurrencyRoutingHasChanged, MessageBoxButtons.OK, MessageBoxIcon.Error);
                                                break;
                                            }
                                    }
                                    // If it made it past approve, review, or reject, do not display the error, just allow the action to go through, it was responded elsewhere.
                                    
                                }
                                else
                                {
                                    CommonUIFunctions.DMMessageBox(this, DMResources.msgConcurrencyRoutingHasChanged, MessageBoxButtons.OK, MessageBoxIcon.Error);
                                }
                            }
                            else
                            {
                                retVal = true;;
                            }
                        }
                        else
                        {
                            // No need to check right now because the underlying mode that is about to be invoked is re-route or
                            // missing tracking which forces the re-route dialog to do an unconditional update on the document doc dv indexes
                            retVal = true;
                        }
                    }
                }
            }
            return retVal;
        }

        /// <summary>
        /// Returns true when submit must stop, including when there is no doc manager or active
        /// document. If the doc type changed underneath, it reports that, reloads documents and UI
        /// with _preventRoutingUIRefresh set around the reload, and suppresses the caller's
        /// refresh. Otherwise it raises OnBeforeSave and saves the indexes; any result other than
        /// Success or the two validation-error-stay results stops the submit.
        /// </summary>
        private bool ShouldOtherUserClassificationChangesPreventSubmit(ref bool shouldRoutingControlsBeRefreshed)
        {
            bool retVal = true;
            if (null != _docManager)
            {
                if (null != _docManager.ActiveDocument)
                {
                    retVal = false;
                    // Check to see if classification was modified by another user while the action pane was opened.
                    if (_docManager.ActiveDocument.HasUnderlyingDocTypeChanged())
                    {
                        CommonUIFunctions.DMMessageBox(this, DMResources.msgConcurrencyClassificationHasChanged, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        retVal = true;
                        this._preventRoutingUIRefresh = true;
                        _docManager.Documents.Refresh(false);
                        this.UpdateUI();
                        this._preventRoutingUIRefresh = false;
                        shouldRoutingControlsBeRefreshed = false;
                    }
                    else
                    {
                        // If there are modifications, save the document
                        if (OnBeforeSave != null)
                        {
                            // Subscribers are notified before the index save runs.
                            OnBeforeSave(this, null);
                        }
                        
                        // Starts as DontContinue so a DMCypressAdapterException, which is shown
                        // and swallowed, counts as a failed save.
                        DMDocument.SaveReturnVals saveResult = DMDocument.SaveReturnVals.DontContinue;
                        try
                        {
                            this._preventRoutingUIRefresh = true;
                            saveResult = SaveDocumentsIndex();
                            this._preventRoutingUIRefresh = false;
                        }
                        catch (DMCypressAdapterException ex)
                        {
                            CommonUIFunctions.ShowMessageOnCypressAdapterException(this, ex.Message);
                        }
                        // Validation errors where the user stays on the pane do not block the
                        // submit; only other non-success results do.
                        if ((saveResult != DMDocument.SaveReturnVals.AutomaticIndexValidationErrorStay) &&
                               (saveResult != DMDocument.SaveReturnVals.Success) &&
                               (saveResult != DMDocument.SaveReturnVals.ValidationErrorStay))
                        {
                            // save was not possible, and no validation failures. 
                            retVal = true;
                            shouldRoutingControlsBeRefreshed = false;
                        }
                    }
                }
            }
            return retVal;
        }

        /// <summary>
        /// Test to see if the supplied action is indicative of a recipient response (approve, forward, review, reject)?
        /// </summary>
        private bool IsActionARecipientResponse(string action)
        {
            // Exact, case-sensitive comparison with the combo's display text, so these literals
            // must match the items the action combo shows.
            bool retVal = false;
            if (action.Equals("Approve") ||
                action.Equals("Forward") ||
                action.Equals("Review") ||
                action.Equals("Reject"))
            {
                retVal = true;
            }
            return retVal;
        }

        /// <summary>
        /// Test to see if the supplied action is indicative of an override response (Skip, Forward, Terminate)?
        /// </summary>
        private bool IsActionAnOverrideResponse(string action)
        {
            // Forward is accepted here as well as in IsActionARecipientResponse; callers decide
            // which meaning applies by the order they test.
            bool retVal = false;
            if (action.Equals("Skip") ||
                action.Equals("Forward") ||
                action.Equals("Terminate"))
            {
                retVal = true;
            }
            return retVal;
        }

        #endregion

        /// <summary>
        /// Fills both outputs from the active document's tracking id, resetting them to Route and
        /// null first. A failure reading the id is swallowed and leaves those defaults, and
        /// tracking results are fetched only for a non-empty id.
        /// </summary>
        private void GetRoutingModeAndTracking(ref RoutingMode mode, ref RoutingTracking tracking)
        {
            mode = RoutingMode.Route;
            tracking = null;
            Guid routeTrackingId = Guid.Empty;
            try
            {
                routeTrackingId = GetRoutingTrackingId();
            }
            catch (Exception) { }
            if (Guid.Empty != routeTrackingId)
            {
                IRouteTrackingResults results = new RouteTrackingResults();
                tracking = results.RetrieveTrackingResults(routeTrackingId);
                mode = GetRoutingMode(tracking);
            }
        }
    }


    #endregion
}
