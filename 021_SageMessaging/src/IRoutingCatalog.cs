using System;
using System.Runtime.InteropServices;

namespace Sage.Messaging
{
    /// <summary>
    /// This contract provides a method to obtain valid targets for a message.
    /// </summary>
    [Guid( "A454B868-635C-3D6E-9CF6-3B539BD6DBB6" )]
	[InterfaceType( ComInterfaceType.InterfaceIsIUnknown)]
	[AutomationProxy(true)]
    [ComVisible(true)]
    public interface IRoutingCatalog
    {
        /// <summary>
        /// Property for the message targets.
        /// </summary>
        /// <returns>The <see cref="IRoutingCatalogMessages"/></returns>
        IRoutingCatalogMessages RoutingCatalogMessages
        {
            // Assigning this replaces every message entry the catalog routes.
            get; set;
        }

        /// <summary>
        /// Method to merge this catalog with another.
        /// </summary>
        /// <param name="routingCatalog">The catalog to merge into.</param>
        void MergeCatalog(IRoutingCatalog routingCatalog);
        /// <summary>
        /// The XML of this RC
        /// </summary>
        string Xml{ get; }
    }
}
