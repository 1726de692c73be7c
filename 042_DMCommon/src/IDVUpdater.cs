using System.CodeDom.Compiler;
using System.ServiceModel;

[GeneratedCode("System.ServiceModel", "3.0.0.0")]
[ServiceContract(ConfigurationName = "IDVUpdater")]
public interface IDVUpdater
{
  [OperationContract(Action = "http://tempuri.org/IDVUpdater/UpdateDocuVault",
    ReplyAction = "http://tempuri.org/IDVUpdater/UpdateDocuVaultResponse")]
  string UpdateDocuVault(string xmlTypeDescriptor, string argument);
}
