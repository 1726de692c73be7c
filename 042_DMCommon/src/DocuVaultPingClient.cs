using System.ServiceModel;
using System.ServiceModel.Channels;
using VelraZo.DMCommon;

/// <summary>
/// Client wrapper for the DocuVaultPing service.
/// </summary>
[System.CodeDom.Compiler.GeneratedCode("System.ServiceModel", "3.0.0.0")]
public class DocuVaultPingClient : ClientBase<IDocuVaultPing>, IDocuVaultPing
{
	#region Public methods

	/// <summary>
	/// Factory method to create an instances of this class.
	/// </summary>
	public static DocuVaultPingClient GetConfiguredInstance()
	{
		Binding binding = null;
		EndpointAddress endpointAddress = null;
		DVClientConfiguration.GetBinding("IDocuVaultPing", ref binding, ref endpointAddress);
		return new DocuVaultPingClient(binding, endpointAddress);
	}

	/// <summary>
	/// Constructor
	/// </summary>
	public DocuVaultPingClient()
	{
	}

	public DocuVaultPingClient(string endpointConfigurationName)
		:
		base(endpointConfigurationName)
	{
	}

	public DocuVaultPingClient(string endpointConfigurationName, string remoteAddress)
		: 
		base(endpointConfigurationName, remoteAddress)
	{
	}

	public DocuVaultPingClient(string endpointConfigurationName, EndpointAddress remoteAddress)
		: 
		base(endpointConfigurationName, remoteAddress)
	{
	}

	public DocuVaultPingClient(Binding binding, EndpointAddress remoteAddress)
		: 
		base(binding, remoteAddress)
	{
	}

	public bool IsCypressServiceRunning()
	{
		return base.Channel.IsCypressServiceRunning();
	}

	public bool CanImpersonateDVUser()
	{
		return base.Channel.CanImpersonateDVUser();
	}

	#endregion Public methods
}
