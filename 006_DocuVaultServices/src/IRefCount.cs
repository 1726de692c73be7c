using System.ServiceModel;

namespace DocuVaultServices
{
    ///<summary>
    ///interface to the reference counter service
    ///</summary>
    [ServiceContract]
    public interface IRefCount
    {
        ///<summary>
        ///add a reference on behalf of user
        ///</summary>
        ///<param name="key">key</param>
        ///<param name="machine">machine</param>
        ///<param name="user">user</param>
        ///<param name="clientId">clientId</param>
        ///<param name="leaseInterval">lease interval (ticks); supply 0 for no lease interval</param>
        ///<returns>return parm xml string</returns>
        [OperationContract]
        string AddRef(string key, string machine, string user, string clientId, long leaseInterval);

        ///<summary>
        ///keep reference alive
        ///</summary>
        ///<param name="key">key</param>
        ///<param name="clientId">clientId</param>
        ///<returns>return parm xml string</returns>
        [OperationContract]
        string KeepAlive(string key, string clientId);

        ///<summary>
        ///RemoveRef: note: may not remove user if user has more than one reference
        ///</summary>
        ///<param name="key">key</param>
        ///<param name="clientId">clientId</param>
        ///<returns>return parm xml string</returns>
        [OperationContract]
        string Release(string key, string clientId);

        ///<summary>
        ///get an xml string describing the number of references to a key</summary>
        ///<param name="key">key</param>
        ///<returns>return parm xml string</returns>
        [OperationContract]
        string Count(string key);

        ///<summary>
        ///retrieve a list of user names referencing the key</summary>
        ///<param name="key">key</param>
        ///<returns>return parm xml string</returns>
        [OperationContract]
        string UserNames(string key);
    }
}
