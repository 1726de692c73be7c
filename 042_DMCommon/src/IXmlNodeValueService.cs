using System.CodeDom.Compiler;
using System.ServiceModel;

[GeneratedCode("System.ServiceModel", "3.0.0.0")]
[ServiceContract(ConfigurationName = "IXmlNodeValueService")]
public interface IXmlNodeValueService
{
  [OperationContract(Action = "http://tempuri.org/IXmlNodeValueService/WriteSingleNode", 
    ReplyAction = "http://tempuri.org/IXmlNodeValueService/WriteSingleNodeResponse")]
  string WriteSingleNode(string category, string fileSpec, string xpath, string value);

  [OperationContract(Action = "http://tempuri.org/IXmlNodeValueService/ReadSingleNode",
    ReplyAction = "http://tempuri.org/IXmlNodeValueService/ReadSingleNodeResponse")]
  string ReadSingleNode(string category, string fileSpec, string xpath);

  [OperationContract(Action = "http://tempuri.org/IXmlNodeValueService/DeleteNodes",
    ReplyAction = "http://tempuri.org/IXmlNodeValueService/DeleteNodesResponse")]
  string DeleteNodes(string category, string fileSpec, string xpath);

  [OperationContract(Action = "http://tempuri.org/IXmlNodeValueService/ReadOuterXml",
    ReplyAction = "http://tempuri.org/IXmlNodeValueService/ReadOuterXmlResponse")]
  string ReadOuterXml(string category, string fileSpec, string xpath);

}
