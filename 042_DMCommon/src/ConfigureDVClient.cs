using System.ServiceModel;
using System.ServiceModel.Channels;
using VelraZo.DMCommon;

/// <remarks/>
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
public class ConfigureDVClient : ClientBase<IConfigureDV>, IConfigureDV
{
    /// <summary>
    /// Creates a client using the binding and address from the DocuVault client configuration.
    /// </summary>
    public static ConfigureDVClient GetConfiguredInstance()
    {
        Binding binding = null;
        EndpointAddress address = null;
        DVClientConfiguration.GetBinding("IConfigureDV", ref binding, ref address);
        return new ConfigureDVClient(binding, address);
    }

    public ConfigureDVClient()
    {
    }

    public ConfigureDVClient(string endpointConfigurationName) :
            base(endpointConfigurationName)
    {
    }

    public ConfigureDVClient(string endpointConfigurationName, string remoteAddress) :
            base(endpointConfigurationName, remoteAddress)
    {
    }

    public ConfigureDVClient(string endpointConfigurationName, EndpointAddress remoteAddress) :
            base(endpointConfigurationName, remoteAddress)
    {
    }

    public ConfigureDVClient(Binding binding, EndpointAddress remoteAddress) :
            base(binding, remoteAddress)
    {
    }

    /// <remarks/>
    public string ConfigureDocuVault(string xmlTypeDescriptor)
    {
        return Channel.ConfigureDocuVault(xmlTypeDescriptor);
    }
}
