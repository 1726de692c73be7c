using System;
using System.ServiceModel;
using System.ServiceModel.Channels;
using VelraZo.DMCommon;

/// <summary>
/// Client wrapper for the DocMgmt3 refcount service.
/// </summary>
[System.CodeDom.Compiler.GeneratedCode("System.ServiceModel", "3.0.0.0")]
public class RefCountClient : ClientBase<IRefCount>, IRefCount
{
	#region Public methods

	/// <summary>
	/// Factory method to create an instances of this class.
	/// </summary>
	public static RefCountClient GetConfiguredInstance()
	{
		Binding binding = null;
		EndpointAddress endpointAddress = null;
		DVClientConfiguration.GetBinding("IRefCount", ref binding, ref endpointAddress);
		return new RefCountClient(binding, endpointAddress);
	}

	/// <summary>
	/// Constructor
	/// </summary>
	public RefCountClient()
	{
	}

	/// <summary>
	/// Constructor
	/// </summary>
	public RefCountClient(String endpointConfigurationName) 
		:
		base(endpointConfigurationName)
	{
	}

	/// <summary>
	/// Constructor
	/// </summary>
	public RefCountClient(String endpointConfigurationName, String remoteAddress) 
		: 
		base(endpointConfigurationName, remoteAddress)
	{
	}

	/// <summary>
	/// Constructor
	/// </summary>
	public RefCountClient(String endpointConfigurationName, EndpointAddress remoteAddress) 
		: 
		base(endpointConfigurationName, remoteAddress)
	{
	}

	/// <summary>
	/// Constructor
	/// </summary>
	public RefCountClient(Binding binding, EndpointAddress remoteAddress) 
		: 
		base(binding, remoteAddress)
	{
	}

	public string AddRef(string key, string machine, string user, string clientId, long leaseInterval)
	{
		return base.Channel.AddRef(key, machine, user, clientId, leaseInterval);
	}

	public string KeepAlive(string key, string clientId)
	{
		return base.Channel.KeepAlive(key, clientId);
	}

	public string Release(string key, string clientId)
	{
		return base.Channel.Release(key, clientId);
	}

	public string Count(string key)
	{
		return base.Channel.Count(key);
	}

	public string UserNames(string key)
	{
		return base.Channel.UserNames(key);
	}
	#endregion Public methods
}
