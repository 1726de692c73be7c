using System;
using System.Runtime.InteropServices;

namespace Sage.Messaging
{
    /// <summary>
    /// This contract defines the act of obtaining a valid target to send a message
    /// to.
    /// </summary>
    [Guid( "47B1D3CD-3403-3685-89F9-CB245BAB1D4B")]
	[InterfaceType( ComInterfaceType.InterfaceIsIUnknown)]
	[AutomationProxy(true)]
	[ComVisible(true)]
    public interface IRoutingCatalogMessage
    {
        /// <summary>
        /// Method to get the Id for this message identifier.
        /// </summary>
        /// <returns>The string.</returns>

        String MessageId
        {
            // MessageId is the key used by IRoutingCatalogMessages.Find and Remove.
            get; set;
        }
        /// <summary>
        /// Property for the routing catalog targets of this message.
        /// </summary>
        /// <returns>The targets.</returns>
        IRoutingCatalogTargets RoutingCatalogTargets
        {
            // These targets are the receivers that a message with this id is routed to.
            get; set;
        }
        /// <summary>
        /// Method to get the xml representation of these targets.
        /// </summary>
        /// <returns>The xml.</returns>

        String Xml
        {
            // Xml is read-only; to change the entry, edit MessageId or the targets.
            get;
        }
    }
}
