/// <summary>
/// This is a client class that calls the IDVUpdater service interface.
/// </summary>
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
public class DVUpdaterClient : System.ServiceModel.ClientBase<IDVUpdater>, IDVUpdater {
    
    public static DVUpdaterClient GetConfiguredInstance() {
        System.ServiceModel.Channels.Binding localBinding = null;
        System.ServiceModel.EndpointAddress address = null;
        VelraZo.DMCommon.DVClientConfiguration.GetBinding("IDVUpdater", ref localBinding, ref address);
        return new DVUpdaterClient(localBinding, address);
    }
    
    /// <summary>
    /// Initializes a new instance of the DVUpdaterClient class when use of the default endpoint is desired.
    /// </summary>
    public DVUpdaterClient() {
    }
    
    /// <summary>
    /// Initializes a new instance of the DVUpdaterClient class when the endpoint name is specified.
    /// </summary>
    public DVUpdaterClient(string endpointConfigurationName) : 
            base(endpointConfigurationName) {
    }
    
    /// <summary>
    /// Initializes a new instance of the DVUpdaterClient class when the remote address is specified.
    /// </summary>
    public DVUpdaterClient(string endpointConfigurationName, string remoteAddress) : 
            base(endpointConfigurationName, remoteAddress) {
    }
    
    /// <summary>
    /// Initializes a new instance of the DVUpdaterClient class when the remote address is specified.
    /// </summary>
    public DVUpdaterClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
            base(endpointConfigurationName, remoteAddress) {
    }
    
    /// <summary>
    /// Initializes a new instance of the DVUpdaterClient class when the endpoint and remote address is specified.
    /// </summary>
    public DVUpdaterClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
            base(binding, remoteAddress) {
    }
    
    /// <summary>
    /// Calls UpdateDocuVault to update the documents in their respective cabinets.
    /// </summary>
    /// <param name="xmlTypeDescriptor">an xml MessageTypeDescriptor instance</param>
    /// <param name="argument">an additional argument passed to the service</param>
    /// <returns>an xml MessageResponseCollection instance</returns>
    public string UpdateDocuVault(string xmlTypeDescriptor, string argument) {
        return base.Channel.UpdateDocuVault(xmlTypeDescriptor, argument);
    }
}
