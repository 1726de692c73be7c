using System;
using System.ServiceModel;

namespace DocuVaultServices
{
    /// <summary>
    /// The XmlPersist functionality intended for GUI apps, which
    /// need read/write sharing.
    /// </summary>
    [ServiceContract]
    public interface IXmlPersistService
    {
        ///<summary>
        ///save an xml file
        ///</summary>
        ///<param name="xmlTypeDescriptor">xml type descriptor</param>
        ///<param name="xml">xml contents</param>
        ///<returns>response xml</returns>
        [OperationContract]
        string Save(string xmlTypeDescriptor, string xml);

        ///<summary>
        ///delete an xml file
        ///</summary>
        ///<param name="xmlTypeDescriptor">xml type descriptor</param>
        ///<returns>response xml</returns>
        [OperationContract]
        string Delete(string xmlTypeDescriptor, string filename);

        ///<summary>
        ///get xml file info
        ///</summary>
        ///<param name="xmlTypeDescriptor">xml type descriptor</param>
        ///<returns>response xml</returns>
        [OperationContract]
        string GetXmlFileInfo(string xmlTypeDescriptor, string filename);

        ///<summary>
        ///get last write time
        ///</summary>
        ///<param name="category">category</param>
        ///<param name="filename">filename</param>
        ///<returns>last write time (DateTime.MinValue if file doesn't exist)</returns>
        [OperationContract]
        DateTime LastWrite(string category, string filename);
    }
}
