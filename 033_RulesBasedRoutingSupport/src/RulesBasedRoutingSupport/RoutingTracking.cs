using System;
using System.Collections.Generic;

namespace RulesBasedRoutingSupport
{
    /// <summary>
    /// Holds information about the workflow routing of a document
    /// </summary>
    [Serializable]
    public class RoutingTracking
    {
        public Guid RoutingTrackingId { get; set; }

        // This name matches the routing setting that is based on the
        // document type or source combination for the routed document
        public string RoutingSettingName { get; set; }

        // This is the id of the document that is being routed
        public string DocumentId { get; set; }

        // This the file path of the document being routed
        public string DocumentPath { get; set; }

        // This the file name of the document being routed
        public string DocumentFileName { get; set; }

        // This is the source the document type or whom has generated the document
        public string DocumentSource { get; set; }

        // This is the title of the document that is being routed
        public string DocumentTitle { get; set; }

        // This is the user who is initiating the document routing
        public Guid SenderId { get; set; }
        // The name and title of the user who is initiating the document routing
        public string SenderName { get; set; }

        // This is the user who is the last user in the document routing
        public Guid FinalOwnerId { get; set; }
        // This is the name of the user who is the final owner in the document routing
        public string FinalOwnerName { get; set; }

        // This is the date the document should expire
        public DateTime ExpiresOn { get; set; }

        // This is the date the expire alert is sent
        public DateTime ExpiresAlertOn { get; set; }

        // This is the date the document is due to be signed
        public DateTime DueOn { get; set; }

        // This is the date the due alert is sent
        public DateTime DueAlertOn { get; set; }

        // The current status of the item being routed
        public string DocumentStatus { get; set; }

        // This is the current status of the workflow
        public string WorkflowStatus { get; set; }

        // This is the type of the workflow, sequential or parallel
        public string WorkflowType { get; set; }

        // This is the date the document was routed
        public DateTime RoutedOn { get; set; }

        // This is the flag that enables you to specify if recipients are allowed to forward
        public bool AllowRecipientsToForward { get; set; }

        // This is the last context the document was annotated before it was routed
        public string OverrideContext { get; set; }

        // This is the last context the document dates were changed before it was routed
        public string OverrideDateContext { get; set; }

        //The last date this object was updated.
        public DateTime LastUpdated { get; set; }

        /// <summary>
        /// Holds recipient rows, administrative rows and Notify rows in the order they were added.
        /// Rows with an empty ActionTaken are pending, and matching code fills the first pending
        /// row for an actor.
        /// </summary>
        public List<RoutingTrackingActions> Actions { get; set; }
    }

    /// <summary>
    /// Holds information about the routing actions taken by the user
    /// </summary>
    [Serializable]
    public class RoutingTrackingActions
    {
        /// <summary>
        /// The row identity, used by UpdateRoutingTrackingAction to find the row to change.
        /// </summary>
        public Guid RoutingTrackingActionsId { get; set; }

        /// <summary>
        /// The id of the RoutingTracking that owns this row.
        /// </summary>
        public Guid RoutingTrackingId { get; set; }

        // This is the user the document is being routed to
        public Guid ActorId { get; set; }
        // This is the name and title of the user the document is being routed to
        public string ActorName { get; set; }
       
        // This is the last context the document was annotated before it was routed
        public string Context { get; set; }

        // This is the date the recipient received the document
        public DateTime ReceivedOn { get; set; }

        // This is the action that the recipient took
        public string ActionTaken { get; set; }

        // This is the date the user took the action
        public DateTime ActionTakenOn { get; set; }

        // this is a workflow level comment
        public string Comments { get; set; }
    }
}
