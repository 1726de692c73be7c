using System.CodeDom.Compiler;
using System.ServiceModel;

[GeneratedCode("System.ServiceModel", "3.0.0.0")]
[ServiceContract(ConfigurationName = "IRefCount")]
public interface IRefCount
{
  [OperationContract(Action = "http://tempuri.org/IRefCount/AddRef",
    ReplyAction = "http://tempuri.org/IRefCount/AddRefResponse")]
  string AddRef(string key, string machine, string user, string clientId, long leaseInterval);

  [OperationContract(Action = "http://tempuri.org/IRefCount/KeepAlive",
    ReplyAction = "http://tempuri.org/IRefCount/KeepAliveResponse")]
  string KeepAlive(string key, string clientId);

  [OperationContract(Action = "http://tempuri.org/IRefCount/Release",
    ReplyAction = "http://tempuri.org/IRefCount/ReleaseResponse")]
  string Release(string key, string clientId);

  [OperationContract(Action = "http://tempuri.org/IRefCount/Count",
    ReplyAction = "http://tempuri.org/IRefCount/CountResponse")]
  string Count(string key);

  [OperationContract(Action = "http://tempuri.org/IRefCount/UserNames",
    ReplyAction = "http://tempuri.org/IRefCount/UserNamesResponse")]
  string UserNames(string key);
}
