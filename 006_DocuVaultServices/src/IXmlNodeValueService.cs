using System.ServiceModel;

namespace DocuVaultServices
{
    ///<summary>
    ///service for read/write ops on a single node
    ///</summary>
    [ServiceContract]
    interface IXmlNodeValueService
    {
        ///<summary>
        ///write a single node value
        ///</summary>
        ///<param name="category">xml file category</param>
        ///<param name="fileSpec">xml file name</param>
        ///<param name="xpath">xpath</param>
        ///<param name="value">value to write</param>
        ///<returns>response xml</returns>
        [OperationContract]
        string WriteSingleNode(string category, string fileSpec, string xpath, string value);

        ///<summary>
        ///read a single node value
        ///</summary>
        ///<param name="category">xml file category</param>
        ///<param name="fileSpec">xml file name</param>
        ///<param name="xpath">xpath</param>
        ///<returns>response xml</returns>
        [OperationContract]
        string ReadSingleNode(string category, string fileSpec, string xpath);

        ///<summary>
        ///delete nodes
        ///</summary>
        ///<param name="category">xml file category</param>
        ///<param name="fileSpec">xml file name</param>
        ///<param name="xpath">xpath</param>
        ///<returns>response xml</returns>
        [OperationContract]
        string DeleteNodes(string category, string fileSpec, string xpath);

        ///<summary>
        ///read a single node as outerXml
        ///</summary>
        ///<param name="category">xml file category</param>
        ///<param name="fileSpec">xml file name</param>
        ///<param name="xpath">xpath</param>
        ///<returns>response xml</returns>
        [OperationContract]
        string ReadOuterXml(string category, string fileSpec, string xpath);

    }
}
