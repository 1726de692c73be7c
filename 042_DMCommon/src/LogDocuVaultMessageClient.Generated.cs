/// <summary>
/// This is an object that references the ILogDocuVaultMessage service to log the message for the Message Center.
/// </summary>
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
public class LogDocuVaultMessageClient : System.ServiceModel.ClientBase<ILogDocuVaultMessage>, ILogDocuVaultMessage {
    
    public static LogDocuVaultMessageClient GetConfiguredInstance() {
        System.ServiceModel.Channels.Binding localBinding = null;
        System.ServiceModel.EndpointAddress address = null;
        VelraZo.DMCommon.DVClientConfiguration.GetBinding("ILogDocuVaultMessage", ref localBinding, ref address);
        return new LogDocuVaultMessageClient(localBinding, address);
    }
    
    /// <summary>
    /// Initializes a new instance of the LogDocuVaultMessageClient class when use of the default endpoint is desired.
    /// </summary>
    public LogDocuVaultMessageClient() {
    }
    
    /// <summary>
    /// Initializes a new instance of the LogDocuVaultMessageClient class when the endpoint name is specified.
    /// </summary>
    public LogDocuVaultMessageClient(string endpointConfigurationName) : 
            base(endpointConfigurationName) {
    }
    
    /// <summary>
    /// Initializes a new instance of the LogDocuVaultMessageClient class when the remote address is specified.
    /// </summary>
    public LogDocuVaultMessageClient(string endpointConfigurationName, string remoteAddress) : 
            base(endpointConfigurationName, remoteAddress) {
    }
    
    /// <summary>
    /// Initializes a new instance of the LogDocuVaultMessageClient class when the remote address is specified.
    /// </summary>
    public LogDocuVaultMessageClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
            base(endpointConfigurationName, remoteAddress) {
    }
    
    /// <summary>
    /// Initializes a new instance of the LogDocuVaultMessageClient class when the endpoint and remote address is specified.
    /// </summary>
    public LogDocuVaultMessageClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
            base(binding, remoteAddress) {
    }
    
    public string LogMessage(string operatorId, string eventType, string tsUserId, string idxsXml) {
        return base.Channel.LogMessage(operatorId, eventType, tsUserId, idxsXml);
    }
}
