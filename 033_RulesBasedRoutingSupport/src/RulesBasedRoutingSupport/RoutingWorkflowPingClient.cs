namespace RulesBasedRoutingSupport {
	using System.ServiceModel;
	
	using System.Diagnostics;
	using System.Diagnostics.CodeAnalysis;
	using System.Security.Permissions;
	using System.Security.Principal;


	[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class RoutingWorkflowPingClient : System.ServiceModel.ClientBase<global::IRoutingWorkflowPing>, global::IRoutingWorkflowPing
	{

		[SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
		public static RoutingWorkflowPingClient GetConfiguredInstance()
		{
			System.ServiceModel.Channels.Binding binding = null;
			System.ServiceModel.EndpointAddress address = null;
			Sage.Configuration.AccountingServerServiceModelConfiguration.GetBinding("IRoutingWorkflowPing", ref binding, ref address);
			RoutingWorkflowPingClient rwPingClient = new RoutingWorkflowPingClient(binding, address);
			return rwPingClient;
		}
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
		public RoutingWorkflowPingClient()
		{
		}
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
		public RoutingWorkflowPingClient(string endpointConfigurationName) : 
				base(endpointConfigurationName)
		{
		}
		[SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
		public RoutingWorkflowPingClient(string endpointConfigurationName, string remoteAddress) : 
				base(endpointConfigurationName, remoteAddress)
		{
		}
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
		public RoutingWorkflowPingClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
				base(endpointConfigurationName, remoteAddress)
		{
		}
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
		public RoutingWorkflowPingClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
				base(binding, remoteAddress)
		{
		}
		
		public void Ping()
		{
			base.Channel.Ping();
		}
	}
}
