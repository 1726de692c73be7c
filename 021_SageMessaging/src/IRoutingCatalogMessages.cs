using System;
using System.Runtime.InteropServices;
using System.Collections;

namespace Sage.Messaging
{
    /// <summary>
    /// This contract defines a container for a method to obtain valid targets to send a message
    /// to.
    /// </summary>
    [Guid( "0F9C7F4A-219E-310C-BCC2-83708BD1AF0E")]
	[InterfaceType( ComInterfaceType.InterfaceIsIUnknown)]
	[AutomationProxy(true)]
	[ComVisible(true)]
    public interface IRoutingCatalogMessages
    {
        /// <summary>
        /// Method to get an enumerator for the collection.
        /// </summary>
        /// <returns>IEnumerator</returns>

        IEnumerator GetEnumerator();

        /// <summary>
        /// Property to obtain the number of items in this collection.
        /// </summary>
        /// <returns>An Int32 quantity.</returns>

        Int32  Count{ get; }

        /// <summary>
        /// Method to add a routing catalog message identifier.
        /// </summary>
        /// <param name="catMsg">The message identifier.</param>

        void Add( IRoutingCatalogMessage catMsg );

        /// <summary>
        /// Method to remove a IRoutingCatalogMessage matching the passed in messageId
        /// from the underlying collection.
        /// </summary>
        /// <param name="MessageId">The item in question.</param>

        void Remove( String MessageId );

        /// <summary>
        /// Indexed access to elements in the collection.
        /// </summary>
        /// <param name="index">The 0 based index of interest.</param>
        /// <returns>The IRoutingCatalogMessage if found, or the empty object</returns>

        IRoutingCatalogMessage Item( Int32 index );

        /// <summary>
        /// Locates and returns the target contained in this object.
        /// </summary>
        /// <param name="msgId">The message identifier of interest.</param>
        /// <returns>The IRoutingCatalogMessage if found, or the empty object.</returns>

        IRoutingCatalogMessage Find( String msgId );

        /// <summary>
        /// Method to get the xml representation of these targets.
        /// </summary>
        /// <returns>The xml.</returns>
        String Xml
        {
            // Xml is read-only and reflects the current collection; Add and Remove are the only
            // mutators.
            get;
        }
    }
}
