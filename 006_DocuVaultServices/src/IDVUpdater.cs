using System.ServiceModel;

namespace DocuVaultServices
{
    ///<summary>
    ///interface defining service operation for updating a docuvault adapter
    ///</summary>
    [ServiceContract]
    public interface IDVUpdater
    {
        ///<summary>
        ///update docuvault adapter
        ///</summary>
        ///<param name="xmlTypeDescriptor"></param>
        ///<param name="argument"></param>
        ///<returns></returns>
        [OperationContract]
        string UpdateDocuVault(string xmlTypeDescriptor, string argument);
    }
}
