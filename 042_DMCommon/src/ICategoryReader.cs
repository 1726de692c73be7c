using System.CodeDom.Compiler;
using System.ServiceModel;

[GeneratedCode("System.ServiceModel", "3.0.0.0")]
[ServiceContract(ConfigurationName = "ICategoryReader")]
public interface ICategoryReader
{
  [OperationContract(Action = "http://tempuri.org/ICategoryReader/GetCategoryList",
  ReplyAction = "http://tempuri.org/ICategoryReader/GetCategoryListResponse")]
  string GetCategoryList(string fileSpec, string fileNameXPath,  string[] categories);
  [OperationContract(Action = "http://tempuri.org/ICategoryReader/GetCategoryContents",
    ReplyAction = "http://tempuri.org/ICategoryReader/GetCategoryContentsResponse")]
  string GetCategoryContents(string fileSpec, string[] categories);
}
