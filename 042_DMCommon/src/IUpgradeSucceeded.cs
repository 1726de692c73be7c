using System.CodeDom.Compiler;
using System.ServiceModel;

[ServiceContract(ConfigurationName = "IUpgradeSucceeded")]
[GeneratedCode("System.ServiceModel", "3.0.0.0")]
public interface IUpgradeSucceeded
{
  [OperationContract(Action = "http://tempuri.org/IUpgradeSucceeded/DidDocuVaultUpgradeSucceed",
    ReplyAction = "http://tempuri.org/IUpgradeSucceeded/DidDocuVaultUpgradeSucceedResponse")]
  string DidDocuVaultUpgradeSucceed();
}
