using System.CodeDom.Compiler;
using System.ServiceModel;

[GeneratedCode("System.ServiceModel", "3.0.0.0")]
[ServiceContract(ConfigurationName = "IDocuVaultPing")]
public interface IDocuVaultPing
{
  [OperationContract(Action = "http://tempuri.org/IDocuVaultPing/IsCypressServiceRunning",
    ReplyAction = "http://tempuri.org/IDocuVaultPing/IsCypressServiceRunningResponse")]
  bool IsCypressServiceRunning();
  [OperationContract(Action = "http://tempuri.org/IDocuVaultPing/CanImpersonateDVUser",
    ReplyAction = "http://tempuri.org/IDocuVaultPing/CanImpersonateDVUserResponse")]
  bool CanImpersonateDVUser();
}
