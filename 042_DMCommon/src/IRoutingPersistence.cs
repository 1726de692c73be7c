using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.ServiceModel;

[GeneratedCode("System.ServiceModel", "3.0.0.0")]
[ServiceContract(ConfigurationName = "IRoutingPersistence")]
public interface IRoutingPersistence
{
  [OperationContract(Action = "http://tempuri.org/IRoutingPersistence/PersistRoutingWorkflow",
    ReplyAction = "http://tempuri.org/IRoutingPersistence/PersistRoutingWorkflowResponse")]
  void PersistRoutingWorkflow(Guid instanceId, Guid contextId, string data, DateTime nextEvent);

  [OperationContract(Action = "http://tempuri.org/IRoutingPersistence/RetrieveRoutingWorkflow",
    ReplyAction = "http://tempuri.org/IRoutingPersistence/RetrieveRoutingWorkflowResponse")]
  string RetrieveRoutingWorkflow(Guid instanceId, Guid contextId);

  [OperationContract(Action = "http://tempuri.org/IRoutingPersistence/DeleteWorkflow",
    ReplyAction = "http://tempuri.org/IRoutingPersistence/DeleteWorkflowResponse")]
  void DeleteWorkflow(Guid instanceId);

  [OperationContract(Action = "http://tempuri.org/IRoutingPersistence/RetrievePersistedWorkflowsNextTimingEvents",
    ReplyAction = "http://tempuri.org/IRoutingPersistence/RetrievePersistedWorkflowsNextTimingEventsResponse")]
  Dictionary<Guid, DateTime> RetrievePersistedWorkflowsNextTimingEvents();

  [OperationContract(Action = "http://tempuri.org/IRoutingPersistence/PersistRouteTracking",
    ReplyAction = "http://tempuri.org/IRoutingPersistence/PersistRouteTrackingResponse")]
  void PersistRouteTracking(string routeData, Guid routeTrackingId);

  [OperationContract(Action = "http://tempuri.org/IRoutingPersistence/RetrieveRouteTracking",
    ReplyAction = "http://tempuri.org/IRoutingPersistence/RetrieveRouteTrackingResponse")]
  string RetrieveRouteTracking(Guid routeTrackingId);
}
