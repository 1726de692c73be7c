using System.ServiceModel;
using System.ServiceModel.Channels;
using VelraZo.DMCommon;

/// <remarks/>
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
public class UpgradeSucceededClient : ClientBase<IUpgradeSucceeded>, IUpgradeSucceeded
{
    /// <summary>
    /// Creates a client using the binding and address from the DocuVault client configuration.
    /// </summary>
    public static UpgradeSucceededClient GetConfiguredInstance()
    {
        Binding binding = null;
        EndpointAddress address = null;
        DVClientConfiguration.GetBinding("IUpgradeSucceeded", ref binding, ref address);
        return new UpgradeSucceededClient(binding, address);
    }

    public UpgradeSucceededClient()
    {
    }

    public UpgradeSucceededClient(string endpointConfigurationName) :
            base(endpointConfigurationName)
    {
    }

    public UpgradeSucceededClient(string endpointConfigurationName, string remoteAddress) :
            base(endpointConfigurationName, remoteAddress)
    {
    }

    public UpgradeSucceededClient(string endpointConfigurationName, EndpointAddress remoteAddress) :
            base(endpointConfigurationName, remoteAddress)
    {
    }

    public UpgradeSucceededClient(Binding binding, EndpointAddress remoteAddress) :
            base(binding, remoteAddress)
    {
    }

    /// <remarks/>
    public string DidDocuVaultUpgradeSucceed()
    {
        return Channel.DidDocuVaultUpgradeSucceed();
    }
}
