/*
 * WCF contract for saving and reloading routing workflow state as a string keyed by instance and
 * context id, deleting it by instance, and storing route tracking data under its own id.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;

namespace DocuVaultServices
{
    [ServiceContract]
    interface IRoutingPersistence
    {
        [OperationContract]
        void PersistRoutingWorkflow(Guid instanceId, Guid contextId, string data, DateTime nextEvent);

        [OperationContract]
        string RetrieveRoutingWorkflow(Guid instanceId, Guid contextId);

        [OperationContract]
        void DeleteWorkflow(Guid instanceId);

        /// <summary>
        /// Maps each persisted instance id to the time of its next timing event.
        /// </summary>
        [OperationContract]
        Dictionary<Guid, DateTime> RetrievePersistedWorkflowsNextTimingEvents();

        [OperationContract]
        void PersistRouteTracking(string routeData, Guid routeTrackingId);

        [OperationContract]
        string RetrieveRouteTracking(Guid routeTrackingId);
        
    }
}
