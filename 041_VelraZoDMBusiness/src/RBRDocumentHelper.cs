using System;
using System.Collections.Generic;
using Sage.Diagnostics;
using RulesBasedRoutingSupport;
using VelraZo.DMCommon;

namespace VelraZo.DMBusiness
{
    /// <summary>
    /// Rules-based routing of the documents of one DocumentManager: starts a document's workflow,
    /// sends the current operator's responses to it and keeps the document's routing indexes
    /// (route tracking id, workflow and document status) in step with the workflow.
    /// </summary>
    public class RBRDocumentHelper
    {
        private readonly DocumentManager _dm;

        public RBRDocumentHelper(DocumentManager dm)
        {
            ArgumentValidator.ValidateNonNullReference(dm, "dm", "RBRDocumentHelper");
            _dm = dm;
        }

        private Guid CurrentUserId
        {
            get { return new Guid(_dm.Settings.OperatorList.CurrentUser.SageUserId); }
        }

        /// <summary>True when the user has an action of the workflow still to take.</summary>
        public static bool IsUserAbleToRespond(Guid userId, RoutingTracking tracking)
        {
            if (tracking == null || tracking.Actions == null || tracking.WorkflowStatus != RoutingTrackingConstants.WorkflowStatus.InProgress)
                return false;
            foreach (RoutingTrackingActions action in tracking.Actions)
            {
                if (action.ActorId == userId && string.IsNullOrEmpty(action.ActionTaken))
                    return true;
            }
            return false;
        }

        /// <summary>True when value lies within the bounds that are in use (both inclusive).</summary>
        public static bool IsThresholdCriteriaMet(double thresholdMax, bool useThresholdMax, double thresholdMin, bool useThresholdMin, double value)
        {
            return (!useThresholdMin || value >= thresholdMin) && (!useThresholdMax || value <= thresholdMax);
        }

        /// <summary>Starts the workflow of document cypressId and stores its tracking id on the document.</summary>
        public void RouteDocument(cytenor.InvokeRoutingData invokeData, cytenor.RoutingSettingData settings, int cypressId)
        {
            Guid routeTrackingId = InvokeRoutingHelper.StartWorkflow(invokeData, settings, false);
            DMDocument doc = _dm.ActiveDocument;
            if (doc != null && doc.CypressId == cypressId)
            {
                doc.RouteTrackingId = routeTrackingId;
                doc.Save(false);
            }
        }

        public bool HandleApproveResponse(Guid routeTrackingId, string comment, RoutingTracking tracking)
        {
            return RoutingResponseHelper.Approve(routeTrackingId, CurrentUserId, comment);
        }

        public void HandleApproveAndForwardResponse(Guid routeTrackingId, string comment, List<Guid> newRecipients, RoutingTracking tracking)
        {
            RoutingResponseHelper.ApproveAndForward(routeTrackingId, CurrentUserId, comment, newRecipients);
        }

        public bool HandleReviewResponse(Guid routeTrackingId, string comment, RoutingTracking tracking)
        {
            return RoutingResponseHelper.Review(routeTrackingId, CurrentUserId, comment);
        }

        public void HandleReviewAndForwardResponse(Guid routeTrackingId, string comment, List<Guid> newRecipients, RoutingTracking tracking)
        {
            RoutingResponseHelper.ReviewAndForward(routeTrackingId, CurrentUserId, comment, newRecipients);
        }

        public void HandleForwardResponse(Guid routeTrackingId, string comment, List<Guid> newRecipients, RoutingTracking tracking)
        {
            RoutingResponseHelper.Forward(routeTrackingId, CurrentUserId, comment, newRecipients);
        }

        public bool HandleRejectResponse(Guid routeTrackingId, string comment, RoutingTracking tracking)
        {
            return RoutingResponseHelper.Reject(routeTrackingId, CurrentUserId, comment);
        }

        public bool HandleSkipResponse(Guid routeTrackingId, string comment, List<Guid> skippedUsers, RoutingTracking tracking)
        {
            return RoutingResponseHelper.Skip(routeTrackingId, CurrentUserId, comment, skippedUsers);
        }

        public bool HandleTerminateResponse(Guid routeTrackingId, string comment)
        {
            return RoutingResponseHelper.Terminate(routeTrackingId, CurrentUserId, comment);
        }

        public void HandleOverrideDateEvents(Guid routeTrackingId, cytenor.RoutingDateOverrideData data)
        {
            RoutingResponseHelper.OverrideDateEvents(routeTrackingId, data);
        }

        /// <summary>The workflow of the active document ended: its statuses are taken over (the server has stored them).</summary>
        public void HandleWorkflowEnds(string documentStatus, string workflowStatus)
        {
            DMDocument doc = _dm.ActiveDocument;
            if (doc == null)
                return;
            doc.SetIndexValue(DMIndexNames.IndexDocumentStatus, documentStatus, false);
            doc.SetIndexValue(DMIndexNames.IndexWorkflowStatus, workflowStatus, false);
        }

        /// <summary>The active document is to be routed again: its link to the old workflow is dropped.</summary>
        public void HandleReRoute()
        {
            DMDocument doc = _dm.ActiveDocument;
            if (doc == null)
                return;
            doc.RouteTrackingId = Guid.Empty;
            doc.SetIndexValue(DMIndexNames.IndexWorkflowStatus, "", true);
            doc.SetIndexValue(DMIndexNames.IndexDocumentStatus, "", true);
            doc.Save(false);
        }

        /// <summary>
        /// Before the active document is saved, its statuses are brought up to those of its
        /// workflow, so the save does not write back statuses the workflow has moved on from.
        /// </summary>
        public void OnBeforeSave(object sender, EventArgs e)
        {
            DMDocument doc = _dm.ActiveDocument;
            if (doc == null || doc.RouteTrackingId == Guid.Empty)
                return;
            RoutingTracking tracking = new RouteTrackingResults().RetrieveTrackingResults(doc.RouteTrackingId);
            if (tracking != null)
                HandleWorkflowEnds(tracking.DocumentStatus, tracking.WorkflowStatus);
        }
    }
}
