using System.Collections;
using System.Runtime.InteropServices;

namespace Sage.Messaging
{
    /// <summary>
    /// Internal routing catalog operations used to obtain and release target proxies.
    /// </summary>
    [ComVisible(false)]
    internal interface IRoutingCatalogImpl
    {
        /// <summary>
        /// Gets the target proxies registered for the given message type descriptor.
        /// </summary>
        ArrayList GetTargetProxies(string xmlMtd);

        /// <summary>
        /// Removes the given target proxy from the running cache.
        /// </summary>
        void RemoveTargetProxyFromRunningCache(TargetProxy targetProxy);
    }
}
