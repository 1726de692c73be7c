using System.CodeDom.Compiler;
using System.ServiceModel;

[GeneratedCode("System.ServiceModel", "3.0.0.0")]
[ServiceContract(ConfigurationName="IConfigureDV")]
public interface IConfigureDV
{
  [OperationContract(Action="http://tempuri.org/IConfigureDV/ConfigureDocuVault", ReplyAction="http://tempuri.org/IConfigureDV/ConfigureDocuVaultResponse")]
  string ConfigureDocuVault(string xmlTypeDescriptor);
}
