using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using System.Resources;
using System.Globalization;
using Microsoft.Win32;
using Sage.Diagnostics;
using Sage.UI.Help;
using VelraZo.DMData;
using VelraZo.DMIndex;
using VelraZo.DMBusiness;
using VelraZo.DMQuery;
using VelraZo.DMServiceManager;
using VelraZo.DMItems;
using VelraZo.DMCommon;
using VelraZo.CypressUIAdapters;
using VelraZo.DMUIExtensions;
using VelraZo.DMPresentation.Utils;
using VelraZo.DMItemLists;
using Sage.Configuration;

using RulesBasedRoutingSupport;

using VelraZo.DMPresentation.Resources;

namespace VelraZo.DMPresentation
{
    public partial class CodingPane : UserControl
    {
        #region Private Members

        private enum RoutingMode
        {
            Route = 0,
            Respond = 1,
            DisplayActions = 2,
            ReRoute = 3,
            MissingData = 4,
        }

        private enum RoutingResponseType
        {
            Approve = 0,
            ApproveAndForward = 1,
            Review = 2,
            ReviewAndForward = 3,
            Reject = 4,
            Forward = 5,
            Skip = 6,
            Terminate = 7,
        }

        #endregion

        #region Respond Methods and EventHandlers

        /// <summary>
        /// Called when the user responds to an index invocation that does not require an additional Inbox invocation.
        /// </summary>
        private void InvokeOverrideResponse(Guid routeTrackingId, RulesBasedRoutingSupport.RoutingTracking tracking)
        {
            bool completed = false;
            bool exceptionOccurried = false;

            try
            {
                if (cboRouteAction.SelectedItem.Equals("Skip"))
                {
                    List<Guid> skippedUsers = new List<Guid>();

                    bool foundNoRow = false;
                    DataGridViewSelectedRowCollection dataGridViewRows = dataGridViewRouteActions.SelectedRows;

                    // An empty selection only shows the message and sets the flag. The loop below
                    // then runs over zero rows and the skip call is never made.
                    if (dataGridViewRows.Count < 1)
                    {
                        CommonUIFunctions.DMMessageBox(this, DMResources.msgNeedSelectedRecipientToSkip, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                        foundNoRow = true;
                    }

                    string userList = string.Empty;
                    foreach (DataGridViewRow dgvr in dataGridViewRows)
                    {
                        string unresolved = string.Empty;
                        object o = dgvr.Cells["Action"].Value;
                        if (o != null)
                        {
                            unresolved = o.ToString();
                        }

                        // A row with any text in its Action cell cannot be skipped. The first such
                        // row stops the whole skip, even if other selected rows were valid.
                        if (!string.IsNullOrEmpty(unresolved))
                        {
                            CommonUIFunctions.DMMessageBox(this, DMResources.msgInvalidRecipientToSkip, MessageBoxButtons.OK, MessageBoxIcon.Hand);

                            foundNoRow = true;
                            break;
                        }

                        // This throws if the OperatorId cell is null or is not a Guid. The
                        // exception is caught below and reported through
                        // HandleInvokeResponseException.
                        Guid skipUser = new Guid(dgvr.Cells["OperatorId"].Value.ToString());
                        skippedUsers.Add(skipUser);

                        if (!String.IsNullOrEmpty(userList))
                        {
                            userList += ", ";
                        }

                        userList += GetUserDescriptionFromId(skipUser);
                    }

                    if (!foundNoRow)
                    {
                        string commentText = textBoxRouteComments.Text;
                        if (string.IsNullOrEmpty(commentText))
                        {
                            // A default comment lists every skipped user, for example "Ann, Bob
                            // skipped" when two rows are selected.
                            commentText = string.Format("{0} skipped", userList);
                        }

                        completed = _rbrDocumentHelper.HandleSkipResponse(routeTrackingId, commentText, skippedUsers, tracking);
                    }
                }
                else if (cboRouteAction.SelectedItem.Equals("Terminate"))
                {
                    completed = _rbrDocumentHelper.HandleTerminateResponse(routeTrackingId, textBoxRouteComments.Text);
                }
                else if (cboRouteAction.SelectedItem.Equals("Forward"))
                {
                    if (cboRouteForward.SelectedIndex != -1)
                    {
                        DataRowView row = (DataRowView)cboRouteForward.SelectedItem;

                        // A row whose first column is Guid.Empty stands for no recipient, so
                        // Forward with that row does nothing.
                        if (!((Guid)row[0]).Equals(Guid.Empty))
                        {
                            List<Guid> newRecipients = new List<Guid>();
                            newRecipients.Add((Guid)row[0]);

                            string comment = textBoxRouteComments.Text;
                            if (string.IsNullOrEmpty(comment))
                            {
                                comment = string.Format("Forwarded to {0}", GetUserDescriptionFromId((Guid)row[0]));
                            }

                            _rbrDocumentHelper.HandleForwardResponse(routeTrackingId, comment, newRecipients, tracking);
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                HandleInvokeResponseException(exc, routeTrackingId);
                exceptionOccurried = true;
            }

            // The UI is refreshed for workflow end only when the helper reported completion.
            // Forward never sets completed, so it always goes to a plain control refresh.
            if (completed && !exceptionOccurried)
            {
                RefreshUIWhenWorkflowEnds();
            }
            else
            {
                RefreshRoutingControls();
            }
        }

        private void HandleInvokeResponseException(Exception exc, Guid routeTrackingId)
        {
            RoutingMode mode = RoutingMode.Route;
            RoutingTracking tracking = null;
            // With an empty tracking id there is nothing to reload, so mode stays Route and
            // tracking stays null.
            if (Guid.Empty != routeTrackingId)
            {
                IRouteTrackingResults trackingResults = new RouteTrackingResults();
                tracking = trackingResults.RetrieveTrackingResults(routeTrackingId);
                mode = GetRoutingMode(tracking);
            }

            bool canContinue = true;

            // The unknown-error message is shown only when CanContinueWithSubmit returns true for
            // the reloaded tracking and mode. Otherwise the exception is not reported here.
            if (CanContinueWithSubmit(routeTrackingId, tracking, mode, ref canContinue))
            {
                HandleUnknownException(exc, DMResources.msgErrorRespondingToWorkflow);
            }
        }


        private void RefreshUIWhenWorkflowEnds()
        {
            bool completed = false;
            // Up to 200 polls with a 300 ms sleep between them gives roughly 60 seconds of waiting
            // at most. If tracking stays InProgress for that long, the loop ends without calling
            // RefreshRoutingControls, so the routing controls are not refreshed here.
            int count = 200;
            //wait until routing has updated the tracking to show that the workflow has ended.
            while (count > 0 && !completed)
            {
                count--;

                RoutingMode mode = RoutingMode.Route;
                RoutingTracking tracking = null;
                GetRoutingModeAndTracking(ref mode, ref tracking);

                // A null tracking does not count as completion and does not sleep, so repeated
                // null results use up the remaining attempts right away.
                if (tracking != null)
                {
                    // Any workflow status other than InProgress ends the wait. HandleWorkflowEnds
                    // runs only once, after the controls have been refreshed from that same
                    // tracking.
                    if (!tracking.WorkflowStatus.Equals(RoutingTrackingConstants.WorkflowStatus.InProgress))
                    {
                        completed = true;
                        RefreshRoutingControls();
                        _rbrDocumentHelper.HandleWorkflowEnds(tracking.DocumentStatus, tracking.WorkflowStatus);
                    }
                    else
                    {
                        System.Threading.Thread.Sleep(300);
                    }
                }
            }
        }

        private RoutingResponseType GetRoutingResponseType()
        {
            // Review is the fallback result for any action text not listed below.
            RoutingResponseType responseType = RoutingResponseType.Review;

            if (cboRouteAction.SelectedItem.Equals("Approve"))
            {
                // A forward selection counts as present only when an item is selected and its
                // first column is not Guid.Empty. The same test appears in InvokeRoutingResponse.
                if ((cboRouteForward.SelectedIndex == -1)
                    || (((Guid)((DataRowView)cboRouteForward.SelectedItem)[0]).Equals(Guid.Empty)))
                {
                    responseType = RoutingResponseType.Approve;
                }
                else
                {
                    responseType = RoutingResponseType.ApproveAndForward;
                }
            }
            else if (cboRouteAction.SelectedItem.Equals("Review"))
            {
                if ((cboRouteForward.SelectedIndex == -1)
                    || (((Guid)((DataRowView)cboRouteForward.SelectedItem)[0]).Equals(Guid.Empty)))
                {
                    responseType = RoutingResponseType.Review;
                }
                else
                {
                    responseType = RoutingResponseType.ReviewAndForward;
                }
            }
            else if (cboRouteAction.SelectedItem.Equals("Skip"))
            {
                responseType = RoutingResponseType.Skip;
            }
            else if (cboRouteAction.SelectedItem.Equals("Reject"))
            {
                responseType = RoutingResponseType.Reject;
            }
            else if (cboRouteAction.SelectedItem.Equals("Terminate"))
            {
                responseType = RoutingResponseType.Terminate;
            }
            else if (cboRouteAction.SelectedItem.Equals("Forward"))
            {
                responseType = RoutingResponseType.Forward;
            }

            return responseType;
        }

        private void InvokeRoutingResponse(Guid routeTrackingId, RoutingTracking tracking)
        {
            bool completed = false;
            List<Guid> newRecipients = new List<Guid>();

            bool userSelectOperatorFromForwardList = true;
            bool exceptionOccurried = false;

            if ((cboRouteForward.SelectedIndex == -1)
                || (((Guid)((DataRowView)cboRouteForward.SelectedItem)[0]).Equals(Guid.Empty)))
            {
                userSelectOperatorFromForwardList = false;
            }

            string comment = textBoxRouteComments.Text;
            // The default "Forwarded to" comment is used only when a real recipient is selected
            // and the user typed nothing. Without a forward recipient, the comment may be empty.
            if (userSelectOperatorFromForwardList && string.IsNullOrEmpty(comment))
            {
                Guid forwarded = (Guid)((DataRowView)cboRouteForward.SelectedItem)[0];
                comment = string.Format("Forwarded to {0}", GetUserDescriptionFromId(forwarded));
            }

            try
            {
                if (cboRouteAction.SelectedItem.Equals("Approve"))
                {
                    if (!userSelectOperatorFromForwardList)
                    {
                        completed = _rbrDocumentHelper.HandleApproveResponse(routeTrackingId, comment, tracking);
                    }
                    else
                    {
                        newRecipients.Add((Guid)((DataRowView)cboRouteForward.SelectedItem)[0]);
                        _rbrDocumentHelper.HandleApproveAndForwardResponse(routeTrackingId, comment, newRecipients, tracking);
                    }
                }
                else if (cboRouteAction.SelectedItem.Equals("Review"))
                {
                    if (!userSelectOperatorFromForwardList)
                    {
                        completed = _rbrDocumentHelper.HandleReviewResponse(routeTrackingId, comment, tracking);
                    }
                    else
                    {
                        newRecipients.Add((Guid)((DataRowView)cboRouteForward.SelectedItem)[0]);
                        _rbrDocumentHelper.HandleReviewAndForwardResponse(routeTrackingId, comment, newRecipients, tracking);
                    }
                }
                else if (cboRouteAction.SelectedItem.Equals("Forward"))
                {
                    if (userSelectOperatorFromForwardList)
                    {
                        newRecipients.Add((Guid)((DataRowView)cboRouteForward.SelectedItem)[0]);
                        _rbrDocumentHelper.HandleForwardResponse(routeTrackingId, comment, newRecipients, tracking);
                    }
                }

                else if (cboRouteAction.SelectedItem.Equals("Reject"))
                {
                    completed = _rbrDocumentHelper.HandleRejectResponse(routeTrackingId, comment, tracking);
                }

            }
            catch (Exception exc)
            {
                HandleInvokeResponseException(exc, routeTrackingId);
                exceptionOccurried = true;
            }

            // An exception takes priority over the completed flag. After a failure only the
            // controls are refreshed, with no waiting loop.
            if (exceptionOccurried)
            {
                RefreshRoutingControls();
            }
            else if (completed)
            {
                RefreshUIWhenWorkflowEnds();
            }
            else
            {
                RefreshUIAfterResponding(tracking, newRecipients);
            }
        }

        private void HandleUnknownException(Exception exc, string message)
        {
            // The message resource is used as a format string; exc.Message fills in its {0}
            // placeholder.
            string msg = string.Format(Thread.CurrentThread.CurrentCulture, message, exc.Message);
            // The already-formatted message is joined to the template before formatting again. Any
            // brace left in msg, such as one from exc.Message, makes this Format call throw.
            string logMsg = string.Format(CultureInfo.InvariantCulture, msg + "\nStack Trace:\n{0}", exc.StackTrace);

            DMBaseException.LogError(logMsg);
            CommonUIFunctions.DMMessageBox(this, msg, MessageBoxButtons.OK, MessageBoxIcon.Hand);
        }

        private void RefreshUIAfterResponding(RoutingTracking tracking, List<Guid> newRecipients)
        {
            //If the workflow is parallel and no new recipients were added, there is no 
            //need to wait for a change to occur to the tracking event, we can just refreh RBR controls.  
            if ((tracking.WorkflowType == RoutingTrackingConstants.WorkflowType.Parallel) && (newRecipients.Count == 0))
            {
                RefreshRoutingControls();

                return;
            }

            // This is the baseline: the count of actions already received before the response was
            // sent. The loop below treats any change in this count, up or down, as proof that
            // routing has written the update.
            int receivedActionCount = 0;
            foreach (RoutingTrackingActions action in tracking.Actions)
            {
                if (action.ReceivedOn > DateTime.MinValue)
                {
                    receivedActionCount++;
                }
            }

            //We need to run a loop here to wait ubtil the tracking has been updated.
            //since this is a async call it takes a period of time to update.
            //once the received count is updated it will orave the changed information
            //to be tracked.
            bool trackingUpdated = false;
            // Up to 10 polls of 300 ms each, roughly 3 seconds. The loop stops as soon as the
            // number of actions with a ReceivedOn date differs from the count taken before the
            // response.
            int count = 10;

            while (count > 0 && !trackingUpdated)
            {
                count--;
                // The flag is set optimistically, so a null newTracking also ends the loop. In
                // that case no refresh happens unless the attempt counter has reached zero.
                trackingUpdated = true;

                RoutingMode mode = RoutingMode.Route;
                RoutingTracking newTracking = null;
                GetRoutingModeAndTracking(ref mode, ref newTracking);

                int currentReceivedCount = 0;
                if (newTracking != null)
                {
                    foreach (RoutingTrackingActions action in newTracking.Actions)
                    {
                        if (action.ReceivedOn > DateTime.MinValue)
                        {
                            currentReceivedCount++;
                        }
                    }

                    if (currentReceivedCount == receivedActionCount)
                    {
                        trackingUpdated = false;
                        System.Threading.Thread.Sleep(300);
                    }
                    else
                    {
                        RefreshRoutingControls();
                    }
                }
            }

            // The attempt counter also reaches zero when a change is found on the tenth and last
            // attempt. In that case the controls are refreshed twice.
            if (count == 0)
            {
                RefreshRoutingControls();
            }
        }

        private int GetRoutingDocumentRefreshTimer()
        {
            int timer = 300;             //default of 300 milliseconds
            RegistryKey registryKey = Registry.LocalMachine;
            registryKey = registryKey.OpenSubKey("Software\\Timberline\\General");
            string timerVal = "300";

            try
            {
                // A missing subkey makes registryKey null, and a missing value makes GetValue
                // return null. Either way this line throws inside the try, so the default is kept.
                timerVal = registryKey.GetValue("RoutingRefreshTimer").ToString();
            }
            catch
            {
                //swallow error when reading from the registry... we're going to use the default
            }

            // int.Parse runs outside the try block, so a non-numeric registry value throws. A
            // missing key or missing value leaves the default "300".
            timer = int.Parse(timerVal);

            return timer;
        }

        /// <summary>
        /// This should only be called for docs that have not been classified or released.  This ensures that 
        /// the document is in E-Routing.
        /// </summary>
        /// <returns></returns>
        private int GetCypressId(string DMDocId, string senderInbox)
        {
            int cypressId = 0;

            try
            {
                CypressAdapter cypressAdapter = _docManager.Documents.CypressAdapter;
                // Releasing to the sender's inbox is what gives an unclassified document a cypress
                // id. The panels are disabled afterward whether or not the release succeeded.
                CypressAdapter.CypressReturnCodes returnCode = cypressAdapter.ReleaseToInbox(senderInbox, "For your information");

                pnlDocType.Enabled = false;
                pnlCustom.Enabled = false;
                SetEnabledOrDisabledAllControlsInPanel(false, false);

                //Verify that Release To Inbox has not failed, else return invalid Id
                if (CypressAdapter.CypressReturnCodes.FAILURE == returnCode)
                {
                        return cypressId;
                }
                
                // The fixed sleeps before and after the query give the release time to reach the
                // index. They add at least 4 seconds to every clientless route.
                System.Threading.Thread.Sleep(2000);
                DMQueryResultsCollection results;

                // This loop queries every second until the document id appears, for about a
                // minute at most, and blocks the UI thread until then.
                int attempts = 60;
                do
                {
                    attempts--;
                    results = DvaMessageHelper.DoQuery
                        (
                        DMXmlQueryExprHelper.DocId(DMDocId),
                        CypressDocType.Any
                        );
                    if (results.Count == 0)
                    {
                        System.Threading.Thread.Sleep(1000);
                    }
                }
                while (results.Count == 0 && attempts > 0);

                System.Threading.Thread.Sleep(2000);
                if (results.Count > 0)
                {
                    cypressId = results[0].Id;
                }
            }
            catch (Exception exc)
            {
                // Errors are only logged, and 0 is returned so the caller skips routing.
                EventLogger.WriteMessage("RouteDocument:GetCypressId", exc.Message, MessageType.Error);
            }

            return cypressId;
        }//GetCypressId 

        /// <summary>
        /// Calls the procedure to route a document.  The variable names are a little confusing here
        /// 1)The DMBusiness manages a group of DMDocuments.
        /// 2)A DMDocument has a DMDocAdapter
        /// 3)The DM Document can be in one of two states.
        ///    A)A classified or Released document that has a cypressId it accesses via
        ///    the cypress adapter
        ///    B)An unclassified document that is not accessable for E-rotuing via 
        ///    the cypress adapter
        /// 4)If a document is unclassified and the user wants to route the document, the 
        /// document must first be released back into the DM inbox.  This will add E-Routing
        /// capabilities to the document via cypress.
        /// 
        /// So this method first obtains the active document from the DMBusiness,
        /// Obtains the documents cypress Id.  If the cypress Id is zero it must first
        /// be added to DM as cypress
        /// 
        /// </summary>
        private void RouteDocument()
        {
            //First see if the routing dates are valid.  No sense in doing the rest if they
            // aren't.
            try
            {

                // Date validation comes first so that nothing is released or sent when the dates
                // are invalid.
                if (AreRoutingDatesValid())
                {
                    DMDocument document = _docManager.ActiveDocument;

                    //some additional logic to prevent routing of a non-classified linked document.
                    if ((document.DocType != null) && (document.DocType.LinkedDocType) && (!document.Linked))
                    {
                        string msg = String.Format(Thread.CurrentThread.CurrentCulture, DMResources.msgMustClassifyBeforeRoute, CustomControlDescription);
                        CommonUIFunctions.DMMessageBox(this, msg, MessageBoxButtons.OK, MessageBoxIcon.Hand);

                        return;
                    }

                    if (!DoesARecipientMeetThresholdCriteria())
                    {
                        return;
                    }

                    int cypressId = 0;

                    // The null check comes after document.DocType has already been read above, so
                    // a null active document throws there first. That exception is caught and
                    // logged.
                    if (null != document)
                    {
                        bool excludeOutsideRanges = false;
                        double thresholdValue = GetThresholdValue(ref excludeOutsideRanges);

                        DateTime expirationAlertTime = DateTime.MinValue;
                        string documentTitle = document.DocAdapter.GetDocumentTitle();

                        if (dateTimePickerRouteExpiresAlert.Checked)
                        {
                            expirationAlertTime = CombineDateAndTime(dateTimePickerRouteExpiresAlert.Value, dateTimePickerRouteExpiresAlertTime.Value);
                        }

                        DateTime dueAlertTime = DateTime.MinValue;
                        if (dateTimePickerRouteDueAlert.Checked)
                        {
                            dueAlertTime = CombineDateAndTime(dateTimePickerRouteDueAlert.Value, dateTimePickerRouteDueAlertTime.Value);
                        }

                        cytenor.InvokeRoutingData invokeData = new cytenor.InvokeRoutingData();

                        invokeData.DocumentSource = "DM";
                        invokeData.DocumentTitle = documentTitle;
                        invokeData.ThresholdValue = thresholdValue;
                        invokeData.DueAlertOn = dueAlertTime;
                        invokeData.DueAlertEnabled = dateTimePickerRouteDueAlert.Checked;
                        invokeData.ExpireAlertOn = expirationAlertTime;
                        invokeData.ExpireAlertEnabled = dateTimePickerRouteExpiresAlert.Checked;

                        invokeData.DueOn = CombineDateAndTime(dateTimePickerRouteDue.Value, dateTimePickerRouteDueTime.Value);
                        invokeData.ExpiresOn = CombineDateAndTime(dateTimePickerRouteExpires.Value, dateTimePickerRouteExpiresTime.Value);

                        invokeData.SenderId = new Guid(_docManager.Settings.OperatorList.CurrentUser.SageUserId);                        
                        invokeData.SenderName = GetUserDescriptionFromId(invokeData.SenderId);
                        // This option is written onto the shared RoutingSettingData rather than
                        // onto invokeData, so it travels to the helper through the settings
                        // object.
                        RoutingSettingData.UseAlternateFinalOwner = checkBoxRouteAlternateOwner.Checked;

                        //We only need to check this one time.. either it is 
                        //1) actually already added to cypress and we have and id or
                        //2) it has no id and we need to add it and obtain an id
                        if (_docManager.Documents.CypressAdapter.GetControlType() == CypressAdapter.CypressControlTypes.Clientless)
                        {
                            string userName = _docManager.Settings.OperatorList.CurrentUser.Name;
                            // This flag suppresses routing UI refreshes while GetCypressId blocks
                            // and changes panels. The finally block clears it again if an
                            // exception occurs.
                            _preventRoutingUIRefresh = true;
                            cypressId = GetCypressId(document.DMDocId, userName);
                            _preventRoutingUIRefresh = false;                            
                        }//if this is a new doc that has never been released or classified we want to release it and get the cypressid
                        else
                        {
                            cypressId = document.CypressId;
                        }//the document has already been added to cypress so we can skip this process
                    
                        //+Try and send this to routing only if there was a valid cypress Id.
                        if (cypressId > 0)
                        {
                            invokeData.DocumentId = cypressId.ToString();
                            _rbrDocumentHelper.RouteDocument(invokeData, RoutingSettingData, cypressId);
                                
                            //It is necessary to invoke the update Ui logic AFTER coming back from routing
                            //Clientless will not currently work with this version, needs a route tracking invoke of the host otherwise
                            //you could get a MessageLoggedIn window pop up and leave 
                            if (_docManager.Documents.CypressAdapter.GetControlType() != CypressAdapter.CypressControlTypes.Clientless)
                            {
                                UpdateUI(false);

                                //set up a timer to update RBR controls in case the other forms has not updated the DB yet.
                                System.Windows.Forms.Timer refreshRouteTimer = new System.Windows.Forms.Timer();
                                // The interval comes from the registry. Zero or a negative value
                                // makes Timer.Interval throw, and that exception is caught by the
                                // outer handler.
                                refreshRouteTimer.Interval = GetRoutingDocumentRefreshTimer();
                                refreshRouteTimer.Tick += new EventHandler(refreshRouteTimer_Tick);
                                // The timer remembers which document it was started for, so a
                                // later tick does not refresh controls for another document.
                                refreshRouteTimer.Tag = _docManager.ActiveDocument.DMDocId;
                                refreshRouteTimer.Start();
                            }
                            else
                            {
                                RefreshRoutingControls();
                            }
                        }
                        else
                        {
                            //update the UI for the Inbox since it will not complete the Submit()
                            //the documents cypress Id is invalid.
                            UpdateUI(false);
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                EventLogger.WriteMessage("RouteDocument:CodingPane", exc.Message, MessageType.Error);
            }
            finally
            {
                _preventRoutingUIRefresh = false;
            }
            
        }//RouteDocument

        /// <summary>
        /// used to refresh the Route controls when the tracking table has been updated.
        /// </summary>
        void refreshRouteTimer_Tick(object sender, EventArgs e)
        {
            System.Windows.Forms.Timer tempTimer = (System.Windows.Forms.Timer)sender;

            if (tempTimer != null)
            {
                if (_docManager != null)
                {
                    if (_docManager.ActiveDocument != null)
                    {
                        if ((string)tempTimer.Tag == _docManager.ActiveDocument.DMDocId)
                        {

                            RoutingMode mode = RoutingMode.Route;
                            RoutingTracking tracking = null;
                            GetRoutingModeAndTracking(ref mode, ref tracking);

                            // Route, ReRoute and MissingData mean tracking has not yet shown the
                            // document as routed, so the timer keeps ticking.
                            if (mode != RoutingMode.Route && mode != RoutingMode.ReRoute && mode != RoutingMode.MissingData && tracking != null)
                            {
                                //this makes sure we don't update the ui prematurely
                                bool updated = false;
                                // Having at least one action with a ReceivedOn date is the signal
                                // that routing has written to the database.
                                foreach (RoutingTrackingActions action in tracking.Actions)
                                {
                                    if (action.ReceivedOn > DateTime.MinValue)
                                    {
                                        updated = true;
                                        break;
                                    }
                                }

                                if (updated)
                                {
                                    RefreshRoutingControls();
                                    tempTimer.Stop();
                                }
                            } 
                         }
                         else 
                         {
                            tempTimer.Stop();
                         }
                    }
                }
            }
        }//refreshRouteTimer_Tick

        private void cboRouteAction_SelectionChangeCommitted(object sender, EventArgs e)
        {
            if (cboRouteAction != null && cboRouteAction.SelectedItem != null && cboRouteForward != null)
            {
                // Approve, Review and Forward enable the forward list only while Forward is one of
                // the available actions. Every other case clears the forward choice so it cannot
                // be sent by mistake.
                if (cboRouteAction.SelectedItem.Equals("Approve") || cboRouteAction.SelectedItem.Equals("Review") || cboRouteAction.SelectedItem.Equals("Forward"))
                {
                    if (cboRouteAction.Items.Contains("Forward"))
                    {
                        cboRouteForward.Enabled = true;
                    }
                    else
                    {
                        cboRouteForward.Enabled = false;
                        cboRouteForward.SelectedIndex = -1;
                    }
                }
                else
                {
                    cboRouteForward.Enabled = false;
                    cboRouteForward.SelectedIndex = -1;
                }
                SetRoutingDataDirty(true);
            }
        }

        public void ReapplyAvancedFilterCriteria()
        {
            // Re-filtering runs only after the routing lists have been loaded and when prefill on
            // index change is turned on.
            if (_routingSettingList != null && _checkForRoutingListPrefillOnIndexChange == true)
            {
                object routingSettingId = cboRouteWorkflow.SelectedValue;

                List<RoutingSettingListData> list = RetrieveApplicableRoutingLists(GetDocTypeValue());

                // Resetting the data source can change the current selection, which is why the
                // previous SelectedValue is captured first.
                cboRouteWorkflow.DataSource = list;

                // When the list is empty and nothing was selected before, nothing is done, and the
                // empty data source stays in place.
                if (list.Count == 0 && routingSettingId != null)
                {
                    //this means the doc no longer has the search criteria so we need to reset the combobox
                    ClearRouteWorklow();
                    return;
                }
                else if (list.Count == 1)
                {
                    if (routingSettingId != null)
                    {
                        Guid id = list[0].Id;

                        // If the only remaining list is the one already chosen, the selection is
                        // kept and no prefill happens.
                        if (id.Equals((Guid)routingSettingId))
                        {
                            return;
                        }
                    }

                    PrefillRouteWorkflow();
                }
                else
                {
                    if (routingSettingId != null)
                    {
                        bool found = false;
                        for (int index = 0; index < list.Count; index++)
                        {
                            Guid id = list[index].Id;

                            if (id.Equals((Guid)routingSettingId))
                            {
                                found = true;
                                cboRouteWorkflow.SelectedIndex = index;
                                // The text is set as well as the index, so the combo shows the
                                // name of the kept list.
                                cboRouteWorkflow.Text = list[index].Name;
                                break;
                            }
                        }

                        if (!found)
                        {
                            ClearRouteWorklow();
                            return;
                        }
                    }
                    else
                    {
                        cboRouteWorkflow.SelectedIndex = -1;
                    }
                }

            }
        }

        /// <summary>
        /// Handle Index Changing events and update controls if appropriate
        /// 
        /// NOTE:This method gets called for any index that has a control, so we need to be carefull.
        /// </summary>
        private void OnIndexChangeEvent(object sender, IndexChangeEventArgs e)
        {
            // This runs for every index change, not only for the threshold field, so list
            // filtering keeps up with any criteria field.
            ReapplyAvancedFilterCriteria();

            if (RoutingSettingData != null)
            {
                if (e.IndexRef.Id.Equals(RoutingSettingData.ThresholdField))
                {
                    UpdateRecipientGridThresholdDisplay(e.IndexValue);
                }
            }
        }

        private void UpdateRecipientGridThresholdDisplay(object value)
        {
            bool indexNull = value == null;

            double thresholdValue = 0;
            if (value != null)
            {
                // The cast assumes the threshold index value arrives boxed as a double. Any other
                // boxed type throws InvalidCastException.
                thresholdValue = (double)value;
            }

            int count = dataGridViewRouteRecipients.Rows.Count;
            for (int index = 0; index < count; index++)
            {
                // The grid rows are assumed to match RoutingSettingData.Recipients one for one, in
                // the same order. A grid with more rows than recipients throws.
                cytenor.RoutingRecipientSettingsData recipientData = RoutingSettingData.Recipients[index];

                if (!string.IsNullOrEmpty(RoutingSettingData.ThresholdField) && (recipientData != null))
                {
                    // Without a threshold value every recipient is greyed out. Otherwise a row is
                    // greyed only when the value falls outside that recipient's enabled minimum
                    // and maximum.
                    if (indexNull || !RBRDocumentHelper.IsThresholdCriteriaMet(recipientData.ThresholdMax, recipientData.UseThresholdMax, recipientData.ThresholdMin, recipientData.UseThresholdMin, thresholdValue))
                    {
                        foreach (DataGridViewCell cell in dataGridViewRouteRecipients.Rows[index].Cells)
                        {
                            cell.Style.BackColor = Color.LightGray;
                        }
                    }
                    else
                    {
                        foreach (DataGridViewCell cell in dataGridViewRouteRecipients.Rows[index].Cells)
                        {
                            cell.Style.BackColor = Color.White;
                        }
                    }
                }
            }
        }//UpdateRecipientGridThresholdDisplay 

        private delegate void AddControlDelegate(Control lblCtrl);

        /// <summary>
        /// Called when there it is necessary to launch the workflow detail comments dialog.
        /// </summary>
        /// <param name="rowIndex"></param>
        private void LaunchCommentsDialog(int rowIndex)
        {
            // The dialog is given the tracking id from the clicked row. After an OK, the grid is
            // reloaded from a fresh tracking id.
            ActionCommentsDialog dialog = new ActionCommentsDialog(dataGridViewRouteActions.Rows[rowIndex].Cells["RoutingTrackingId"].Value.ToString(), rowIndex, _docManager.Settings.OperatorList.CurrentUser.SageUserId, lblRouteWorkflowStatusValue.Text, _docManager);
            dialog.ShowDialog();
            if (dialog.DialogResult == DialogResult.OK)
            {
                Cursor = Cursors.WaitCursor;
                RoutingTracking tracking = null;
                Guid routingTrackingId = Guid.Empty;
                try
                {
                    // GetRoutingTrackingId throws when the document has no routing, and that is
                    // treated as an empty id.
                    routingTrackingId = GetRoutingTrackingId();
                }
                catch (Exception)
                {
                    //thrown when there is no routing information..just ignore
                }

                if (Guid.Empty != routingTrackingId)
                {
                    IRouteTrackingResults trackingResults = new RouteTrackingResults();
                    tracking = trackingResults.RetrieveTrackingResults(routingTrackingId);
                    ResetDataGridViewRoutActionsDataSource(tracking);
                    dataGridViewRouteActions.Rows[rowIndex].Selected = true;
                }
                Cursor = Cursors.Default;

            }
            dialog.Dispose();
        }

        #endregion

        #region Help Methods and EventHandlers

        private void cmdRouteHelp_Click(object sender, EventArgs e)
        {
            // The help file path is built with invariant culture because it is a file path, not
            // text shown to the user.
            string routeHelp = string.Format(CultureInfo.InvariantCulture, @"{0}\DM.chm", Paths.HelpFolder);
            _helpProvider.ShowHelpPage(this, routeHelp, "RBR_Inbox_Routing_Help_button.htm");
        }

        private void cmdRouteHelp_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                // Pressing Enter on the help button behaves like a click. The handler ignores the
                // event arguments, so null is passed.
                cmdRouteHelp_Click(sender, null);
            }
        }

        #endregion
    }

    /// <summary>
    /// Represents a class that has overriden the behavior associated with the mouseWheel event, this is so that
    /// when upselling controls in the comment panel depressing the mouse wheel does not cause scrolling.
    /// </summary>
    class PanelThatIgnoresScrollWheel : Panel
    {
        internal PanelThatIgnoresScrollWheel()
        {
        }

        internal void RefreshScrollDisplay()
        {
            // The scroll bars are recalculated on demand, since the wheel is not handled here.
            AdjustFormScrollbars(true);
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

        }
        /// <summary>
        /// The wheel event is swallowed without calling the base handler, so this panel never
        /// scrolls from the mouse wheel.
        /// </summary>
        protected override void OnMouseWheel(MouseEventArgs e)
        {
            return;
        }
    }

    /// <summary>
    /// This class represents the arguements to call when the status of a button has changed. In particular, this arugement is used when the 
    /// DM Trigger will call DM's panel to enable or disable the OK button on the property sheet.
    /// </summary>
    public class ButtonStatusEventArgs : EventArgs
    {
        public ButtonStatusEventArgs()
        {
        }

        private bool _status;

        public bool Status
        {
            get
            {
                return _status;
            }
            set
            {
                _status = value;
            }
        }

    }
}
