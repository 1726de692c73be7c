using VelraZo.CypressDVAAdapters;
using System.Xml.XPath;

namespace DocuVaultServices
{
    ///<summary>
    ///interface to IConfigureDV service components (one component for each resource that needs to be configured)
    ///</summary>
    public interface IConfigureCypressResource
    {
        ///<summary>
        ///configure the docuvault resource
        ///</summary>
        ///<param name="dvaAdapter">cypress adapter type</param>
        ///<param name="isDVConfigured">is docuvault already configured (true/false)</param>
        ///<param name="navDMXml">xml navigable object for the resource's dm.xml file</param>
        ///<returns></returns>
        ConfigureResult Configure(CypressDvaAdapterResources dvaAdapter, bool isDVConfigured, IXPathNavigable navDMXml);
    }
}
