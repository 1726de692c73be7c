using System;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Diagnostics;


// ReSharper disable CheckNamespace
// ReSharper disable InconsistentNaming

[System.Diagnostics.DebuggerStepThrough()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
public class SequentialRoutingWorkflowClient : System.ServiceModel.ClientBase<global::ISequentialRoutingWorkflow>, global::ISequentialRoutingWorkflow {


	public static SequentialRoutingWorkflowClient GetConfiguredInstance() {
		Binding binding = null;
		EndpointAddress endpointAddress = null;

		Sage.Configuration.AccountingServerServiceModelConfiguration.GetBinding ("ISequentialRoutingWorkflow", ref binding, ref endpointAddress);
		System.Diagnostics.Trace.WriteLine(string.Format("SequentialRoutingWorkflowClient::GetConfiguredInstance - remoteAddress is: {0}", endpointAddress.Uri.ToString()));
		return new SequentialRoutingWorkflowClient (binding, endpointAddress);
	}

	public SequentialRoutingWorkflowClient() {
	}
	
	public SequentialRoutingWorkflowClient(string endpointConfigurationName) : 
			base(endpointConfigurationName) {
	}
	
	public SequentialRoutingWorkflowClient(string endpointConfigurationName, string remoteAddress) : 
			base(endpointConfigurationName, remoteAddress) {
	}
	
	public SequentialRoutingWorkflowClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
			base(endpointConfigurationName, remoteAddress) {
	}
	
	public SequentialRoutingWorkflowClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
			base(binding, remoteAddress) {
	}
	
	public void StartWorkflow(cytenor.InvokeRoutingData invokeData, cytenor.RoutingSettingData settings, System.Guid routeTrackingId) {
		base.Channel.StartWorkflow(invokeData, settings, routeTrackingId);
	}
	
	public bool ReceiveResponse(string responseType, System.Guid actorId, string comment, System.Guid[] recipientsActedUpon) {
		return base.Channel.ReceiveResponse(responseType, actorId, comment, recipientsActedUpon);
	}
	
	public void OverrideDateEvents(cytenor.RoutingDateOverrideData data) {
		base.Channel.OverrideDateEvents(data);
	}
}
// ReSharper restore InconsistentNaming
// ReSharper restore CheckNamespace
