using System.ServiceModel;

namespace DocuVaultServices
{
    /// <summary>
    /// service to figure out if docuvault to 9 upgrade succeeded.
    /// a file would be dropped in the installation directory if 
    /// the upgrade code configured the upgrade.
    /// the file is cleaned up once docuvault is succesfully configured
    /// </summary>
    [ServiceContract]
    public interface IUpgradeSucceeded
    {
        ///<summary>
        ///see if docuvault upgrade succeeded
        ///</summary>
        ///<returns>returns a message response: if the file exists, returns &lt;upgradeSucceeded value="true"/&gt;;
        /// else if the file does not exist returns &lt;upgradeSucceeded value="false"message=long message that explains why
        /// else returns Error Response XML.</returns>
        [OperationContract]
        string DidDocuVaultUpgradeSucceed();
    }
}
