using System;
using System.Runtime.InteropServices;

namespace Sage.Messaging
{
    /// <summary>
    /// An simple adapter for a XmlNode object to help with marshalling
    /// via IDispatch of COM for applications, particularly COM clients like
    /// VBScript and Active Server Pages.
    /// </summary>
    [
    Guid( "8F5BE520-388A-459c-AD6A-E0360E7995FE" ),
    InterfaceType( ComInterfaceType.InterfaceIsIUnknown),
    ComVisible(true),
    AutomationProxy(true)
    ]		
    public interface IXmlExtender
    {
        /// <summary>
        /// Property for InnerXml under the fragment.
        /// </summary>           
        String InnerXml{ get; set; }
  
        /// <summary>
        /// String indexer.
        /// </summary>
        /// <param name="attrName">An attribute key.</param>
        /// <returns>The attribute for the given parameter.</returns>
        String this [ String attrName ]
        {
            get; set;
        }
    }
}
