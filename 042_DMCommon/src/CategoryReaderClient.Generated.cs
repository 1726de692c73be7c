[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
public class CategoryReaderClient : System.ServiceModel.ClientBase<ICategoryReader>, ICategoryReader {
    
    public static CategoryReaderClient GetConfiguredInstance() {
        System.ServiceModel.Channels.Binding localBinding = null;
        System.ServiceModel.EndpointAddress address = null;
        VelraZo.DMCommon.DVClientConfiguration.GetBinding("ICategoryReader", ref localBinding, ref address);
        return new CategoryReaderClient(localBinding, address);
    }
    
    /// <summary>
    /// Initializes a new instance of the CategoryReaderClient class when use of the default endpoint is desired.
    /// </summary>
    public CategoryReaderClient() {
    }
    
    /// <summary>
    /// Initializes a new instance of the CategoryReaderClient class when the endpoint name is specified.
    /// </summary>
    public CategoryReaderClient(string endpointConfigurationName) : 
            base(endpointConfigurationName) {
    }
    
    /// <summary>
    /// Initializes a new instance of the CategoryReaderClient class when the remote address is specified.
    /// </summary>
    public CategoryReaderClient(string endpointConfigurationName, string remoteAddress) : 
            base(endpointConfigurationName, remoteAddress) {
    }
    
    /// <summary>
    /// Initializes a new instance of the CategoryReaderClient class when the remote address is specified.
    /// </summary>
    public CategoryReaderClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
            base(endpointConfigurationName, remoteAddress) {
    }
    
    /// <summary>
    /// Initializes a new instance of the CategoryReaderClient class when the endpoint and remote address is specified.
    /// </summary>
    public CategoryReaderClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
            base(binding, remoteAddress) {
    }
    
    public string GetCategoryList(string fileSpec, string fileNameXPath, string[] categories) {
        return base.Channel.GetCategoryList(fileSpec, fileNameXPath, categories);
    }
    
    public string GetCategoryContents(string fileSpec, string[] categories) {
        return base.Channel.GetCategoryContents(fileSpec, categories);
    }
}
