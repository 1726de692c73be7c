/*
 * Declares two WCF service contracts in one namespace: one starts a sequential routing workflow,
 * takes actor responses and overrides date events, and the other offers a parameterless ping.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using cytenor;

namespace RoutingWorkflows
{
    [ServiceContract(Namespace = "http://CyteNor")]
    public interface ISequentialRoutingWorkflow
    {
        /// <summary>
        /// None of these operations is marked one-way, so callers still wait for a reply even when
        /// nothing is returned.
        /// </summary>
        [OperationContract]
        void StartWorkflow(InvokeRoutingData invokeData,
            RoutingSettingData settings,
            Guid routeTrackingId);

        [OperationContract]
        bool ReceiveResponse(
            string responseType,
            Guid actorId,
            string comment,
            List<Guid> recipientsActedUpon);

        [OperationContract]
        void OverrideDateEvents(RoutingDateOverrideData data);
    }

    [ServiceContract(Namespace = "http://CyteNor")]
    public interface IRoutingWorkflowPing
    {
        [OperationContract]
        void Ping();
    }
}
