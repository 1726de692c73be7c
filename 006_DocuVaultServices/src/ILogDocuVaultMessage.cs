using System.ServiceModel;

namespace DocuVaultServices
{
    ///<summary>
    ///service interface to log docuvault event messages
    ///</summary>
    [ServiceContract]
    public interface ILogDocuVaultMessage
    {
        ///<summary>
        ///log event message
        ///</summary>
        ///<param name="operatorId">operator id</param>
        ///<param name="eventType">event log type</param>
        ///<param name="tsUserId">timberscribe user logged in</param>
        ///<param name="idxsXml">xml containing index information</param>
        ///<returns></returns>
        [OperationContract]
        string LogMessage(string operatorId, string eventType, string tsUserId, string idxsXml);
    }
}
