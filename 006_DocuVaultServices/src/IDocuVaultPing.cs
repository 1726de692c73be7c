using System.ServiceModel;

namespace DocuVaultServices
{
    ///<summary>
    ///primitive service interface to test whether services are running and the configured user to impersonate can be impersonated
    ///</summary>
    [ServiceContract]
    public interface IDocuVaultPing
    {
        ///<summary>
        ///is the cypress business service running
        ///</summary>
        ///<returns>true=yes, false=no</returns>
        [OperationContract]
        bool IsCypressServiceRunning();

        ///<summary>
        ///can the docuvault user be impersonated
        ///</summary>
        ///<returns>true=yes, false=no</returns>
        [OperationContract]
        bool CanImpersonateDVUser();
    }
}
