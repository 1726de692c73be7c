using System.ServiceModel;
using System.ServiceModel.Channels;
using VelraZo.DMCommon;

/// <remarks/>
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
public class SageSecurityIntegratorClient : ClientBase<ISageSecurityIntegrator>, ISageSecurityIntegrator
{
    /// <summary>
    /// Creates a client using the binding and address from the DocuVault client configuration.
    /// </summary>
    public static SageSecurityIntegratorClient GetConfiguredInstance()
    {
        Binding binding = null;
        EndpointAddress address = null;
        DVClientConfiguration.GetBinding("ISageSecurityIntegrator", ref binding, ref address);
        return new SageSecurityIntegratorClient(binding, address);
    }

    public SageSecurityIntegratorClient()
    {
    }

    public SageSecurityIntegratorClient(string endpointConfigurationName) :
            base(endpointConfigurationName)
    {
    }

    public SageSecurityIntegratorClient(string endpointConfigurationName, string remoteAddress) :
            base(endpointConfigurationName, remoteAddress)
    {
    }

    public SageSecurityIntegratorClient(string endpointConfigurationName, EndpointAddress remoteAddress) :
            base(endpointConfigurationName, remoteAddress)
    {
    }

    public SageSecurityIntegratorClient(Binding binding, EndpointAddress remoteAddress) :
            base(binding, remoteAddress)
    {
    }

    /// <remarks/>
    public string IsSageSecurityApplied()
    {
        return Channel.IsSageSecurityApplied();
    }

    /// <remarks/>
    public string SynchWithSageSecurity(string xmlTypeDescriptor)
    {
        return Channel.SynchWithSageSecurity(xmlTypeDescriptor);
    }
}
