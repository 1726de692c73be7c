using System;
using System.ServiceModel;
using System.Workflow.Runtime;
using System.Workflow.Runtime.Hosting;
using System.Workflow.Activities;
using RulesBasedRoutingSupport;
using System.Transactions;
using cytenor;

[ServiceContract(Namespace = "http://CyteNor", ConfigurationName = "IRoutingWorkflowPing")]
[System.CodeDom.Compiler.GeneratedCode("System.ServiceModel", "3.0.0.0")]
public interface IRoutingWorkflowPing
{
    [OperationContract(Action = "http://CyteNor/IRoutingWorkflowPing/Ping", ReplyAction = "http://CyteNor/IRoutingWorkflowPing/PingResponse")]
    void Ping();
}

[ServiceContract(Namespace = "http://CyteNor", ConfigurationName = "ISequentialRoutingWorkflow")]
[System.CodeDom.Compiler.GeneratedCode("System.ServiceModel", "3.0.0.0")]
public interface ISequentialRoutingWorkflow
{
    [OperationContract(Action = "http://CyteNor/ISequentialRoutingWorkflow/StartWorkflow", ReplyAction = "http://CyteNor/ISequentialRoutingWorkflow/StartWorkflowResponse")]
    void StartWorkflow(InvokeRoutingData invokeData, RoutingSettingData settings, System.Guid routeTrackingId);

    [OperationContract(Action = "http://CyteNor/ISequentialRoutingWorkflow/ReceiveResponse", ReplyAction = "http://CyteNor/ISequentialRoutingWorkflow/ReceiveResponseResponse")]
    bool ReceiveResponse(string responseType, Guid actorId, string comment, Guid[] recipientsActedUpon);

    [OperationContract(Action = "http://CyteNor/ISequentialRoutingWorkflow/OverrideDateEvents", ReplyAction = "http://CyteNor/ISequentialRoutingWorkflow/OverrideDateEventsResponse")]
    void OverrideDateEvents(RoutingDateOverrideData data);
}
