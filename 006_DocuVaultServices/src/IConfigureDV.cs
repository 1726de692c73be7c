using System.ServiceModel;

namespace DocuVaultServices
{
    ///<summary>
    ///interface to configure DocuVault
    ///</summary>
    [ServiceContract]
    public interface IConfigureDV
    {
        ///<summary>
        ///configure DocuVault
        ///</summary>
        ///<param name="xmlTypeDescriptor"></param>
        ///<returns></returns>
        [OperationContract]
        string ConfigureDocuVault(string xmlTypeDescriptor);
    }
}
