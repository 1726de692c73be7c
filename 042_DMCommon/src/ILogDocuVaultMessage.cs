using System.CodeDom.Compiler;
using System.ServiceModel;

[ServiceContract(ConfigurationName = "ILogDocuVaultMessage")]
[GeneratedCode("System.ServiceModel", "3.0.0.0")]
public interface ILogDocuVaultMessage
{
  [OperationContract(Action = "http://tempuri.org/ILogDocuVaultMessage/LogMessage",
    ReplyAction = "http://tempuri.org/ILogDocuVaultMessage/LogMessageResponse")]
  string LogMessage(string operatorId, string eventType, string tsUserId, string idxsXml);
}
