using System;
using System.Collections.Generic;
using System.Linq;

namespace RulesBasedRoutingSupport
{
    /// <summary>
    /// Interface for STO Routing to implement any calls from Workflow or other parts of STO Routing with any code
    /// </summary>
    public interface IRoutingSupportService
    {
        void DocumentRouted(RoutingTracking route);

        void SendToRecipient(List<RoutingTrackingActions> actions);

        void HandleActionTaken(RoutingTrackingActions action, List<Guid> recipientedActedUpon);

        void HandleWorkflowCompleted(Guid routeTrackingId, bool terminated, bool expired);

        void HandleDateOverride(Guid routeTrackingId, DateTime DueOn, DateTime DueOnAlert, DateTime ExpireOn, DateTime ExpireOnAlert);
    }

    /// <summary>
    /// This interface will be implemented by the STO middle layer DLL to be called by Workflow when workflow instance actions occur.
    /// </summary>
    public interface IRoutingPlugIn
    {
        /// <summary>
        /// Host lookups by operator ID. The test plug-in returns an empty string rather than null
        /// for unknown IDs.
        /// </summary>
        string GetEmailAddressFromOperatorId(Guid operatorId);
        string GetUserNameFromOperatorId(Guid operatorId);
        
        /// <summary>
        /// Workflow persistence is keyed by instance and context. The next-event time lets
        /// RetrievePersistedWorkflowsNextTimingEvents report, for each instance, when it must be
        /// resumed.
        /// </summary>
        void PersistRoutingWorkflow(Guid instanceId, Guid contextId, string data, DateTime nextEvent);
        string RetrieveRoutingWorkflow(Guid instanceId, Guid contextId);
        void DeleteWorkflow(Guid instanceId);
        Dictionary<Guid, DateTime> RetrievePersistedWorkflowsNextTimingEvents();
        
        void PersistRouteTracking(RoutingTracking route);
        RoutingTracking RetrieveRouteTracking(Guid routeTrackingId);

        /// <summary>
        /// All values are returned through out parameters, so an implementation must assign every
        /// one of them, even when SMTP authentication is not used.
        /// </summary>
        void GetSendingCredentials(out string SMTPhost, out int port, out string accountName, out string password, out string fromAddress);

        void HandleDocumentRouted(RoutingTracking routeTracking);

        /// <summary>
        /// bUpdateIdx is passed through unchanged, and its meaning is up to the implementer.
        /// </summary>
        void RouteDocument(string documentId, Guid actorId, bool bUpdateIdx);

        void WorkflowCompleted(RoutingTracking routeTracking);

        void HandleDateOverride(RoutingTracking routeTracking);

        void HandleActionTaken(RoutingTracking route, RoutingTrackingActions action, List<Guid> recipientsActedUpon);
    }

    public interface IRouteTrackingResults
    {
        RoutingTracking RetrieveTrackingResults(Guid routeTrackingId);
    }
}
