using System.ServiceModel;

namespace DocuVaultServices
{
    ///<summary>
    ///interface to integrate with sage's security
    ///</summary>
    [ServiceContract]
    public interface ISageSecurityIntegrator
    {
        ///<summary>
        /// is sage security currently applied
        ///</summary>
        ///<returns>a string containing a flag indicating whether sage security has be activated (applied), or error xml</returns>
        [OperationContract]
        string IsSageSecurityApplied();

        ///<summary>
        /// called via IXmlPersist Save
        ///</summary>
        ///<param name="xmlTypeDescriptor">xml type descriptor; val returned by GetDVASettings service</param>
        ///<returns>if sage security is applied, then a message response indicating if there were changes; else error response</returns>
        [OperationContract]
        string SynchWithSageSecurity(string xmlTypeDescriptor);
    }
}
