[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
public class XmlNodeValueServiceClient : System.ServiceModel.ClientBase<IXmlNodeValueService>, IXmlNodeValueService {
    
    public static XmlNodeValueServiceClient GetConfiguredInstance() {
        System.ServiceModel.Channels.Binding localBinding = null;
        System.ServiceModel.EndpointAddress address = null;
        VelraZo.DMCommon.DVClientConfiguration.GetBinding("IXmlNodeValueService", ref localBinding, ref address);
        return new XmlNodeValueServiceClient(localBinding, address);
    }
    
    /// <summary>
    /// Initializes a new instance of the XmlNodeValueServiceClient class when use of the default endpoint is desired.
    /// </summary>
    public XmlNodeValueServiceClient() {
    }
    
    /// <summary>
    /// Initializes a new instance of the XmlNodeValueServiceClient class when the endpoint name is specified.
    /// </summary>
    public XmlNodeValueServiceClient(string endpointConfigurationName) : 
            base(endpointConfigurationName) {
    }
    
    /// <summary>
    /// Initializes a new instance of the XmlNodeValueServiceClient class when the remote address is specified.
    /// </summary>
    public XmlNodeValueServiceClient(string endpointConfigurationName, string remoteAddress) : 
            base(endpointConfigurationName, remoteAddress) {
    }
    
    /// <summary>
    /// Initializes a new instance of the XmlNodeValueServiceClient class when the remote address is specified.
    /// </summary>
    public XmlNodeValueServiceClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
            base(endpointConfigurationName, remoteAddress) {
    }
    
    /// <summary>
    /// Initializes a new instance of the XmlNodeValueServiceClient class when the endpoint and remote address is specified.
    /// </summary>
    public XmlNodeValueServiceClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
            base(binding, remoteAddress) {
    }
    
    /// <summary>
    /// Called by providers to write a value to an XML node within Cypress's the Meta-data file.
    /// </summary>
    /// <param name="category">a list of file system categories that define the location of the file</param>
    /// <param name="fileSpec">a filespec, possibly including a leaf name for an XML-based file</param>
    /// <param name="xpath">a [plug-in provider specific] XPath query indicating the type of data being requested</param>
    /// <param name="value">The value to be written.</param>
    /// <returns>an XML snippet containing an error or the value of the node requested</returns>
    public string WriteSingleNode(string category, string fileSpec, string xpath, string value) {
        return base.Channel.WriteSingleNode(category, fileSpec, xpath, value);
    }
    
    /// <summary>
    /// Called by providers to facilitate reading of XML nodes that return a single value.
    /// </summary>
    /// <param name="category">a list of file system categories that define the location of the file</param>
    /// <param name="fileSpec">a filespec, possibly including a leaf name for an XML-based file</param>
    /// <param name="xpath">a [plug-in provider specific] XPath query indicating the type of data being requested</param>
    /// <returns>an XML snippet containing an error or the value of the node requested</returns>
    public string ReadSingleNode(string category, string fileSpec, string xpath) {
        return base.Channel.ReadSingleNode(category, fileSpec, xpath);
    }
    
    /// <summary>
    /// Deletes nodes specified by the given arguments.
    /// </summary>
    /// <param name="category">a list of file system categories that define the location of the file</param>
    /// <param name="fileSpec">a filespec, possibly including a leaf name for an XML-based file</param>
    /// <param name="xpath">a [plug-in provider specific] XPath query indicating the type of data being requested</param>
    /// <returns>an XML snippet containing an error or result of the operation</returns>
    public string DeleteNodes(string category, string fileSpec, string xpath) {
        return base.Channel.DeleteNodes(category, fileSpec, xpath);
    }
    
    /// <summary>
    /// Returns the outer xml of the specified nodes.
    /// </summary>
    /// <param name="category">a list of file system categories that define the location of the file</param>
    /// <param name="fileSpec">a filespec, possibly including a leaf name for an XML-based file</param>
    /// <param name="xpath">a [plug-in provider specific] XPath query indicating the type of data being requested</param>
    /// <returns>an XML snippet containing an error or the requested nodes</returns>
    public string ReadOuterXml(string category, string fileSpec, string xpath) {
        return base.Channel.ReadOuterXml(category, fileSpec, xpath);
    }
}
