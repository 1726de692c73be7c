using System;
using System.CodeDom.Compiler;
using System.ServiceModel;

[GeneratedCode("System.ServiceModel", "3.0.0.0")]
[ServiceContract(ConfigurationName = "IXmlPersistService")]
public interface IXmlPersistService
{
  [OperationContract(Action = "http://tempuri.org/IXmlPersistService/Save", 
    ReplyAction = "http://tempuri.org/IXmlPersistService/SaveResponse")]
  string Save(string xmlTypeDescriptor, string xml);

  [OperationContract(Action = "http://tempuri.org/IXmlPersistService/Delete",
    ReplyAction = "http://tempuri.org/IXmlPersistService/DeleteResponse")]
  string Delete(string xmlTypeDescriptor, string filename);

  [OperationContract(Action = "http://tempuri.org/IXmlPersistService/GetXmlFileInfo",
   ReplyAction = "http://tempuri.org/IXmlPersistService/GetXmlFileInfoResponse")]
  string GetXmlFileInfo(string xmlTypeDescriptor, string filename);

  [OperationContract(Action = "http://tempuri.org/IXmlPersistService/LastWrite",
    ReplyAction = "http://tempuri.org/IXmlPersistService/LastWriteResponse")]
  DateTime LastWrite(string category, string filename);
}
